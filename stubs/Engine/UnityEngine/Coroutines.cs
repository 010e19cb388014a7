// Stand-in for the engine: the coroutine and Invoke scheduler. A coroutine runs its first step at once,
// then resumes when what it yielded allows: null or a number (next frame), WaitForSeconds (game time),
// WaitForEndOfFrame (end of the frame), a WWW (its request is done), a Coroutine or IEnumerator (the
// inner routine has finished). Coroutines of destroyed or inactive objects stop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Coroutines
    {
        private sealed class Timer
        {
            public MonoBehaviour owner;
            public string methodName;
            public float due;
        }

        private static readonly List<Coroutine> _running = new List<Coroutine>();
        private static readonly List<Timer> _timers = new List<Timer>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            _running.Add(co);
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            co.waitFrame = -1;
            co.waitUntilTime = -1f;
            co.waitEndOfFrame = false;
            co.waitWww = null;
            co.waitCoroutine = null;
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                Finish(co);
                return;
            }
            object yielded = co.routine.Current;
            if (yielded is WaitForSeconds)
            {
                co.waitUntilTime = Time.time + ((WaitForSeconds)yielded).seconds;
            }
            else if (yielded is WaitForEndOfFrame)
            {
                co.waitEndOfFrame = true;
            }
            else if (yielded is WWW)
            {
                co.waitWww = (WWW)yielded;
            }
            else if (yielded is Coroutine)
            {
                co.waitCoroutine = (Coroutine)yielded;
            }
            else if (yielded is IEnumerator)
            {
                co.waitCoroutine = Start(co.owner, (IEnumerator)yielded);
            }
            else
            {
                co.waitFrame = Time.frameCount;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            _running.Remove(co);
        }

        private static bool Alive(Coroutine co)
        {
            return !co.owner.destroyed && co.owner.gameObject.activeInHierarchy;
        }

        private static bool Ready(Coroutine co)
        {
            if (co.waitCoroutine != null)
            {
                return co.waitCoroutine.done;
            }
            if (co.waitWww != null)
            {
                return co.waitWww.isDone;
            }
            if (co.waitUntilTime >= 0f)
            {
                return Time.time >= co.waitUntilTime;
            }
            if (co.waitEndOfFrame)
            {
                return false;
            }
            return Time.frameCount > co.waitFrame;
        }

        // The coroutine phase of a frame (after Update).
        internal static void RunFrame()
        {
            foreach (Coroutine co in _running.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (!Alive(co))
                {
                    Finish(co);
                }
                else if (Ready(co))
                {
                    Step(co);
                }
            }
        }

        internal static void RunEndOfFrame()
        {
            foreach (Coroutine co in _running.ToArray())
            {
                if (co.done || !co.waitEndOfFrame)
                {
                    continue;
                }
                if (!Alive(co))
                {
                    Finish(co);
                }
                else
                {
                    Step(co);
                }
            }
        }

        // Every coroutine of the owner, or only those started by that method name.
        internal static void StopAll(MonoBehaviour owner, string methodName = null)
        {
            foreach (Coroutine co in _running.ToArray())
            {
                if (ReferenceEquals(co.owner, owner) && (methodName == null || co.methodName == methodName))
                {
                    Finish(co);
                }
            }
        }

        internal static void AddTimer(MonoBehaviour owner, string methodName, float time)
        {
            _timers.Add(new Timer { owner = owner, methodName = methodName, due = Time.time + time });
        }

        // Invoke calls that are due (after the coroutines).
        internal static void RunTimers()
        {
            foreach (Timer t in _timers.ToArray())
            {
                if (!_timers.Contains(t) || Time.time < t.due)
                {
                    continue;
                }
                _timers.Remove(t);
                if (t.owner.destroyed)
                {
                    continue;
                }
                if (!Messages.Call(t.owner, t.methodName))
                {
                    Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.methodName + " couldn't be called.");
                }
            }
        }

        internal static void Clear()
        {
            foreach (Coroutine co in _running.ToArray())
            {
                co.done = true;
            }
            _running.Clear();
            _timers.Clear();
        }
    }
}
