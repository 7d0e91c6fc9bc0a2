// Stand-in for Unity's yield instructions: Coroutine, WaitForSeconds(Realtime), WaitForEndOfFrame, WaitForFixedUpdate,
// WaitUntil/While, CustomYieldInstruction, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal object waitFor;
        internal int waitFrame;
        internal int waitFixed;
        internal Coroutines.Phase waitPhase;
        internal float waitUntil;
        internal bool done;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_WaitUntil;

        public WaitForSecondsRealtime(float time) { m_WaitUntil = Time.realtimeSinceStartup + time; }

        public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_WaitUntil; } }
    }

    public class AsyncOperation : YieldInstruction
    {
        bool m_Done;
        internal Func<bool> m_Poll;

        public bool isDone
        {
            get
            {
                if (!m_Done && m_Poll != null && m_Poll())
                {
                    Complete();
                }
                return m_Done;
            }
        }
        public float progress { get; internal set; }
        /// <summary>
        /// In this stub allowSceneActivation only stores the flag and nothing reads it. In Unity,
        /// setting it to false on a scene load stops progress at 0.9 and keeps isDone false until
        /// the flag is set back to true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            m_Done = true;
            progress = 1f;
            completed?.Invoke(this);
        }
    }
}
