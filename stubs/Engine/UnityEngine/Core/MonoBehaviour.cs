// Stand-in for UnityEngine.MonoBehaviour: the base of game scripts. Its messages (Awake,
// OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) are found by name and run by
// Lifecycle and EngineLoop; coroutines by CoroutineRunner; Invoke by EngineLoop.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Lifecycle state: Awake ran; OnEnable ran (and OnDisable not since); Start ran.
        internal bool awoken;
        internal bool enableCalled;
        internal bool started;

        public bool useGUILayout { get; set; } = true;

        // ---- Coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return CoroutineRunner.Start(this, routine);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Lifecycle.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null)
            {
                System.Console.Error.WriteLine("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = m.Invoke(this, value == null ? null : new[] { value }) as IEnumerator;
            return routine == null ? null : StartCoroutine(routine);
        }

        public void StopCoroutine(IEnumerator routine) { CoroutineRunner.Stop(this, routine); }

        public void StopCoroutine(Coroutine routine) { CoroutineRunner.Stop(this, routine); }

        public void StopCoroutine(string methodName) { CoroutineRunner.StopByName(this, methodName); }

        public void StopAllCoroutines() { CoroutineRunner.StopAll(this); }

        // ---- Invoke ----

        public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke() { EngineLoop.CancelInvoke(this, null); }

        public void CancelInvoke(string methodName) { EngineLoop.CancelInvoke(this, methodName); }

        public bool IsInvoking() { return EngineLoop.IsInvoking(this, null); }

        public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }
    }
}
