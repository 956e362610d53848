// Stand-in for the Unity engine (no renderer, physics, sound or scene files): coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>A running coroutine: a stack of nested enumerators, stepped by the frame loop.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal string m_MethodName;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;
        float m_WaitUntil;
        internal bool m_Done;
        internal int m_Frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Root = routine;
            m_Stack.Push(routine);
        }

        internal bool WaitsForEndOfFrame { get { return m_Wait is WaitForEndOfFrame; } }

        internal void Stop()
        {
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
        }

        /// <summary>Whether the current yield lets the routine go on now.</summary>
        internal bool Ready()
        {
            object w = m_Wait;
            if (w == null)
                return true;
            if (w is WaitForSeconds)
                return Time.time + 1e-4f >= m_WaitUntil;
            if (w is WaitForSecondsRealtime)
                return Time.realtimeSinceStartup + 1e-4f >= m_WaitUntil;
            if (w is CustomYieldInstruction cy)
                return !cy.keepWaiting;
            if (w is Coroutine co)
                return co.m_Done;
            if (w is AsyncOperation op)
                return op.isDone;
            return true;
        }

        internal void Step()
        {
            m_Frame = Time.frameCount;
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (m_Done)
                    return;
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                m_Wait = y;
                if (y is WaitForSeconds ws)
                    m_WaitUntil = Time.time + ws.m_Seconds;
                else if (y is WaitForSecondsRealtime wr)
                    m_WaitUntil = Time.realtimeSinceStartup + wr.m_Seconds;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Ready does not check it, so a routine yielding it resumes at the next frame's coroutine step
    /// rather than after a physics step as in Unity.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        internal readonly float m_Seconds;
        readonly float m_Until;

        public WaitForSecondsRealtime(float time)
        {
            m_Seconds = time;
            m_Until = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_Until; } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }

        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }

        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;

        public bool isDone { get { return m_IsDone; } }

        /// <summary>
        /// Jumps straight from 0 to 1, unlike Unity, which also reports values in between while
        /// loading.
        /// </summary>
        public float progress { get { return m_IsDone ? 1f : 0f; } }

        public bool allowSceneActivation { get; set; } = true;

        public int priority { get; set; }

        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            m_IsDone = true;
            completed?.Invoke(this);
        }
    }
}
