// Part of the engine stand-in (no UnityEngine counterpart): runs coroutines. A coroutine runs
// to its first yield when started, then EngineLoop.Tick steps it once per frame when what it
// yielded is done: null (next frame), WaitForSeconds (game time), WaitForEndOfFrame,
// a Coroutine (until it finishes), a CustomYieldInstruction (while keepWaiting), or a nested
// IEnumerator (run as a sub-coroutine). Anything else waits one frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class CoroutineRunner
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Console.Error.WriteLine("StartCoroutine: routine is null");
                return null;
            }
            if (owner == null || owner.owner == null || !owner.owner.activeInHierarchy)
            {
                string who = ReferenceEquals(owner, null) || owner.owner == null ? "?" : owner.owner.name;
                Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + who + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            running.Add(co);
            Step(co);
            return co;
        }

        // ---- Stopping ----

        internal static void Stop(MonoBehaviour owner, Coroutine co)
        {
            if (co != null && co.owner == owner) Finish(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running.ToArray())
                if (ReferenceEquals(co.owner, owner)) Finish(co);
        }

        internal static void StopAllOn(GameObject go)
        {
            foreach (Coroutine co in running.ToArray())
                if (ReferenceEquals(co.owner.owner, go)) Finish(co);
        }

        internal static void Clear()
        {
            foreach (Coroutine co in running.ToArray()) co.finished = true;
            running.Clear();
        }

        static void Finish(Coroutine co)
        {
            co.finished = true;
            co.waitingFor = null;
            running.Remove(co);
        }

        // ---- Stepping ----

        // Steps each coroutine whose wait is over (not WaitForEndOfFrame ones); once per frame.
        internal static void StepAll()
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.finished || co.lastStepFrame == Time.frameCount) continue;
                if (co.waitingFor is WaitForEndOfFrame) continue;
                if (!OwnerAlive(co)) { Finish(co); continue; }
                if (IsReady(co)) Step(co);
            }
        }

        internal static void StepEndOfFrame() { StepWaiting(wait => wait is WaitForEndOfFrame); }

        // Coroutines that yielded this one go on as soon as it has run to its end.
        static void ResumeWaitersOf(Coroutine done) { StepWaiting(wait => ReferenceEquals(wait, done)); }

        // Steps each coroutine whose wait matches (or drops it when its owner is gone).
        static void StepWaiting(Func<object, bool> matches)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.finished || !matches(co.waitingFor)) continue;
                if (!OwnerAlive(co)) { Finish(co); continue; }
                Step(co);
            }
        }

        static bool OwnerAlive(Coroutine co)
        {
            return !co.owner.destroyed && co.owner.owner != null && co.owner.owner.activeInHierarchy;
        }

        static bool IsReady(Coroutine co)
        {
            object wait = co.waitingFor;
            if (wait is WaitForSeconds) return Time.timeNow >= co.resumeAt - 1e-6;
            if (wait is Coroutine other) return other.finished;
            if (wait is CustomYieldInstruction custom)
            {
                try
                {
                    return !custom.keepWaiting;
                }
                catch (Exception e)
                {
                    EngineLoop.ReportException(e);
                    Finish(co);
                    return false;
                }
            }
            return true;
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        static void Step(Coroutine co)
        {
            co.lastStepFrame = Time.frameCount;
            co.waitingFor = null;
            while (!co.finished)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    EngineLoop.ReportException(e);
                    Finish(co);
                    return;
                }
                if (co.finished) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co);
                        ResumeWaitersOf(co);
                        return;
                    }
                    continue;
                }

                object yielded = top.Current;
                if (yielded is CustomYieldInstruction)
                {
                    co.waitingFor = yielded;
                    return;
                }
                if (yielded is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                if (yielded is WaitForSeconds w) co.resumeAt = Time.timeNow + w.seconds;
                co.waitingFor = yielded;
                return;
            }
        }
    }
}
