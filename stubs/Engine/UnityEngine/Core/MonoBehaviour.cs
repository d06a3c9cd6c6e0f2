// Stand-in for UnityEngine.MonoBehaviour: the base of game scripts. Its messages (Awake,
// OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) are found by name and run by
// Lifecycle and EngineLoop; coroutines by CoroutineRunner.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Lifecycle state: Awake ran; OnEnable ran (and OnDisable not since); Start ran.
        internal bool awoken;
        internal bool enableCalled;
        internal bool started;

        // ---- Coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return CoroutineRunner.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine) { CoroutineRunner.Stop(this, routine); }
    }
}
