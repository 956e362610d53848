// Stand-in for the Unity engine (no renderer, physics, sound or scene files): Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }

        public Transform transform { get { return m_GameObject.transform; } }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public new string name
        {
            get { return !ReferenceEquals(m_GameObject, null) ? m_GameObject.name : base.name; }
            set { if (!ReferenceEquals(m_GameObject, null)) m_GameObject.name = value; else base.name = value; }
        }

        public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }

        public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }

        public bool TryGetComponent<T>(out T component) { return m_GameObject.TryGetComponent(out component); }

        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }

        public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }

        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }

        public Component GetComponentInChildren(Type type) { return m_GameObject.GetComponentInChildren(type); }

        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

        public T[] GetComponentsInParent<T>() { return m_GameObject.GetComponentsInParent<T>(); }

        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }

        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }

        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            m_GameObject.BroadcastMessage(methodName, parameter, options);
        }

        /// <summary>
        /// Destroying a Transform destroys its whole GameObject here, unlike Unity, which refuses
        /// to destroy a Transform and logs an error.
        /// </summary>
        internal override void DestroyNow()
        {
            if (m_Destroyed)
                return;
            if (this is Transform && !m_GameObject.m_Destroyed)
            {
                m_GameObject.DestroyNow();
                return;
            }
            EngineHost.ComponentDestroyed(this);
            m_Destroyed = true;
            m_GameObject.Components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                bool was = isActiveAndEnabled;
                m_Enabled = value;
                if (was != isActiveAndEnabled)
                    EngineHost.EnabledChanged(this, !was);
            }
        }

        internal void SetEnabledRaw(bool value) { m_Enabled = value; }

        public bool isActiveAndEnabled { get { return m_Enabled && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal readonly List<GameObject> m_Blanks = new List<GameObject>();

        public bool useGUILayout { get; set; }

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (!isActiveAndEnabled && !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            co.Step();
            return co;
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = (IEnumerator)EngineHost.CallMethod(this, methodName, value);
            Coroutine co = StartCoroutine(routine);
            if (co != null)
                co.m_MethodName = methodName;
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in m_Coroutines.ToArray())
                if (co.m_Root == routine)
                    co.Stop();
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.Stop();
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in m_Coroutines.ToArray())
                if (co.m_MethodName == methodName)
                    co.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in m_Coroutines.ToArray())
                co.Stop();
        }

        public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }

        public void CancelInvoke() { EngineHost.CancelInvoke(this, null); }

        public void CancelInvoke(string methodName) { EngineHost.CancelInvoke(this, methodName); }

        public bool IsInvoking() { return EngineHost.IsInvoking(this, null); }

        public bool IsInvoking(string methodName) { return EngineHost.IsInvoking(this, methodName); }
    }
}
