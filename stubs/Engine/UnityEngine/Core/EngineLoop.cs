// Part of the engine stand-in (no UnityEngine counterpart): the frame loop and the registry of
// live GameObjects. Tick(deltaTime) runs one frame: posted actions, Start, Update, coroutines,
// LateUpdate, end-of-frame coroutines, then the pending destroys. Post hands work from other
// threads to the next Tick. Reset empties the scene between tests.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly List<Object> destroyQueue = new List<Object>();

        // Every live GameObject (active or not), in creation order.
        public static IEnumerable<GameObject> AllObjects
        {
            get { lock (objects) return objects.ToArray(); }
        }

        // Thread-safe: the action runs on the main loop at the start of the next Tick.
        public static void Post(Action action)
        {
            if (action != null) posted.Enqueue(action);
        }

        // Prints an exception from game code as the engine does, and carries on.
        // The stack is the game's: the reflection frames of the message call are left out.
        public static void ReportException(Exception e)
        {
            var lines = e.ToString().Split('\n')
                .Select(l => l.TrimEnd('\r'))
                .Where(l => !l.Contains(" System.Reflection.") && !l.Contains(" InvokeStub_"));
            Console.Error.WriteLine("Exception: " + string.Join(Environment.NewLine, lines));
        }

        public static void Tick(float deltaTime)
        {
            Time.Advance(deltaTime);
            RunPosted();

            MonoBehaviour[] scripts = LiveScripts();
            foreach (MonoBehaviour mb in scripts)
            {
                if (mb.started || !Runs(mb)) continue;
                mb.started = true;
                if (Lifecycle.Send(mb, "Start") is System.Collections.IEnumerator routine && Runs(mb))
                    mb.StartCoroutine(routine);
            }
            foreach (MonoBehaviour mb in scripts)
                if (mb.started && Runs(mb)) Lifecycle.Send(mb, "Update");

            CoroutineRunner.StepAll();

            foreach (MonoBehaviour mb in LiveScripts())
                if (mb.started && Runs(mb)) Lifecycle.Send(mb, "LateUpdate");

            CoroutineRunner.StepEndOfFrame();
            RunDestroys();
        }

        // Destroys every object (OnDisable/OnDestroy run) and drops all pending work; time restarts.
        public static void Reset()
        {
            foreach (GameObject go in AllObjects)
                if (!go.destroyed && go.transform.parentTransform == null) Lifecycle.DestroyNow(go);
            foreach (GameObject go in AllObjects) Lifecycle.DestroyNow(go);
            lock (objects) objects.Clear();
            while (posted.TryDequeue(out _)) { }
            destroyQueue.Clear();
            CoroutineRunner.Clear();
            Time.Reset();
        }

        // ---- Registry ----

        internal static void Register(GameObject go)
        {
            lock (objects) objects.Add(go);
        }

        internal static void Unregister(GameObject go)
        {
            lock (objects) objects.Remove(go);
        }

        static MonoBehaviour[] LiveScripts()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in AllObjects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb) list.Add(mb);
            }
            return list.ToArray();
        }

        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enableCalled; }

        static void RunPosted()
        {
            int count = posted.Count;
            for (int i = 0; i < count && posted.TryDequeue(out Action action); i++)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    ReportException(e);
                }
            }
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object obj)
        {
            destroyQueue.Add(obj);
        }

        static void RunDestroys()
        {
            Object[] due = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (Object obj in due) Lifecycle.DestroyNow(obj);
        }
    }
}
