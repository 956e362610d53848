// Stand-in for the Unity engine (no renderer, physics, sound or scene files): UnityEvent and UnityAction.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> m_Calls = new List<Delegate>();

        /// <summary>Calls wired in a scene or prefab, with an object argument: Instantiate points them at the copies.</summary>
        protected readonly List<KeyValuePair<Delegate, Object>> m_Persistent = new List<KeyValuePair<Delegate, Object>>();

        public int GetPersistentEventCount() { return m_Persistent.Count; }

        /// <summary>The persistent calls with their target and argument mapped (Instantiate's copy of the event).</summary>
        internal UnityEventBase CopyPersistent(Func<Object, Object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (KeyValuePair<Delegate, Object> p in m_Persistent)
            {
                Object target = p.Key.Target as Object;
                Delegate call = target == null ? p.Key : Delegate.CreateDelegate(p.Key.GetType(), map(target), p.Key.Method);
                copy.m_Persistent.Add(new KeyValuePair<Delegate, Object>(call, map(p.Value)));
            }
            return copy;
        }

        public void RemoveAllListeners() { m_Calls.Clear(); }

        /// <summary>Listeners in the order they were added (the host reads them to press a button).</summary>
        internal Delegate[] Calls { get { return m_Calls.ToArray(); } }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { m_Calls.Add(call); }

        public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }

        /// <summary>Wires a call with an object argument as the editor does (UnityEventTools.AddObjectPersistentListener).</summary>
        public void AddPersistentListener<T>(UnityAction<T> call, T argument) where T : Object
        {
            m_Persistent.Add(new KeyValuePair<Delegate, Object>(call, argument));
        }

        public void Invoke()
        {
            foreach (KeyValuePair<Delegate, Object> p in m_Persistent.ToArray())
                p.Key.DynamicInvoke(new object[] { p.Value });
            foreach (Delegate d in Calls)
                ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }

        public void RemoveListener(UnityAction<T0> call) { m_Calls.Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Calls)
                ((UnityAction<T0>)d)(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { m_Calls.Add(call); }

        public void RemoveListener(UnityAction<T0, T1> call) { m_Calls.Remove(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in Calls)
                ((UnityAction<T0, T1>)d)(arg0, arg1);
        }
    }
}
