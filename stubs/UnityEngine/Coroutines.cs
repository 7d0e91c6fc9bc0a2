// Stand-in for the Unity engine's coroutine and Invoke scheduler.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class Coroutines
    {
        internal enum Phase { Update, FixedUpdate, EndOfFrame }

        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static int fixedSteps;
        static Phase currentPhase = Phase.Update;

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float repeat;
        }

        internal static void Reset()
        {
            running.Clear();
            invokes.Clear();
            fixedSteps = 0;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            c.stack.Push(routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0)
                {
                    Finish(c);
                    return;
                }
                IEnumerator e = c.stack.Peek();
                bool moved;
                try
                {
                    moved = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    Finish(c);
                    return;
                }
                if (c.done)
                {
                    return;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitFor = y;
                c.waitFrame = Time.frameCount;
                c.waitPhase = currentPhase;
                c.waitFixed = fixedSteps;
                if (y is WaitForSeconds w)
                {
                    c.waitUntil = Time.time + w.m_Seconds;
                }
                if (y is Coroutine other)
                {
                    if (other.done)
                    {
                        c.waitFor = null;
                    }
                    else
                    {
                        other.waiters.Add(c);
                    }
                }
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
            foreach (Coroutine w in c.waiters.ToArray())
            {
                if (!w.done && w.waitFor == c)
                {
                    w.waitFor = null;
                    Advance(w);
                }
            }
            c.waiters.Clear();
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            object y = c.waitFor;
            switch (y)
            {
                case WaitForEndOfFrame _:
                    return phase == Phase.EndOfFrame && (c.waitPhase != Phase.EndOfFrame || Time.frameCount > c.waitFrame);
                case WaitForFixedUpdate _:
                    return phase == Phase.FixedUpdate && fixedSteps > c.waitFixed;
                case Coroutine _:
                    return false;
            }
            if (phase != Phase.Update || Time.frameCount <= c.waitFrame)
            {
                return false;
            }
            switch (y)
            {
                case WaitForSeconds _:
                    return Time.time >= c.waitUntil - 1E-04f;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return true;
            }
        }

        internal static void Resume(Phase phase)
        {
            currentPhase = phase;
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                if (!Object.IsAlive(c.owner) || !c.owner.gameObject.activeInHierarchy)
                {
                    Finish(c);
                    continue;
                }
                bool ready;
                try
                {
                    ready = Ready(c, phase);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    Finish(c);
                    continue;
                }
                if (ready)
                {
                    Advance(c);
                }
            }
            currentPhase = Phase.Update;
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.owner == owner && !routine.done)
            {
                Finish(routine);
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in running.Where(c => c.owner == owner && c.routine == routine).ToArray())
            {
                Finish(c);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running.Where(c => c.owner == owner).ToArray())
            {
                Finish(c);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        }

        internal static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.ToArray())
            {
                if (!Object.IsAlive(i.owner))
                {
                    invokes.Remove(i);
                    continue;
                }
                if (Time.time < i.time || !invokes.Contains(i))
                {
                    continue;
                }
                if (i.repeat > 0f)
                {
                    i.time += i.repeat;
                }
                else
                {
                    invokes.Remove(i);
                }
                // A method name the script lacks is skipped silently in this stub; Unity logs an
                // error that the method couldn't be called.
                Lifecycle.CallMethod(i.owner, i.method, null);
            }
        }
    }
}
