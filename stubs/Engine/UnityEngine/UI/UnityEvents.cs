// Stand-in for UnityEngine.Events: the UnityAction delegates and UnityEvent with zero or one
// argument. Runtime listeners (AddListener) are called in the order they were added, after the
// persistent calls a scene would hold (see AddPersistentListener).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // A call set up in a scene: a target and the name of its public method.
    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<PersistentCall> persistentCalls = new List<PersistentCall>();
        internal List<Delegate> listeners = new List<Delegate>();

        // Removes the runtime listeners; persistent calls stay, as in the engine.
        public void RemoveAllListeners() { listeners.Clear(); }

        // Stand-in extra, for the host's scene: a call kept like a scene's. Instantiate copies it
        // and points it at the clone's own component. The method is public and takes no
        // parameter, or the event's own arguments.
        public void AddPersistentListener(Object target, string methodName)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        internal void Add(Delegate call) { if (call != null) listeners.Add(call); }

        // Persistent calls first, then a copy of the listeners, so a listener may add or remove
        // listeners while the event runs.
        internal void InvokeAll(object[] args, Action<Delegate> callListener)
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                if (call.target == null) continue;
                MethodInfo method = FindMethod(call.target.GetType(), call.methodName, args.Length);
                if (method == null) throw new MissingMethodException(call.target.GetType().Name, call.methodName);
                try
                {
                    method.Invoke(call.target, method.GetParameters().Length == 0 ? new object[0] : args);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            foreach (Delegate d in listeners.ToArray()) callListener(d);
        }

        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            MethodInfo[] methods = type.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == name).ToArray();
            return methods.FirstOrDefault(m => m.GetParameters().Length == argCount && argCount > 0)
                ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }

        public void Invoke() { InvokeAll(new object[0], d => ((UnityAction)d)()); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }

        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0)); }
    }
}
