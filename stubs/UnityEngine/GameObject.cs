// Stand-in for the Unity engine (no renderer, physics, sound or scene files): GameObject.
// Looking up what a scene would hold (Find, GetComponent of an engine type) makes a blank one.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal Scene m_Scene;
        internal bool m_IsAsset;
        internal bool m_NoBlankChildren;
        bool m_ActiveSelf = true;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, null, false) { }

        public GameObject(string name, params Type[] components) : this(name, components, false) { }

        internal GameObject(string name, Type[] components, bool rect)
        {
            this.name = name;
            bool wantRect = rect;
            if (components != null)
                foreach (Type t in components)
                    wantRect |= typeof(RectTransform).IsAssignableFrom(t) || typeof(EventSystems.UIBehaviour).IsAssignableFrom(t);
            Transform tr = wantRect ? new RectTransform() : new Transform();
            tr.m_GameObject = this;
            Components.Add(tr);
            m_Scene = EngineHost.CreationScene;
            EngineHost.Register(this);
            if (components != null)
                foreach (Type t in components)
                    if (!typeof(Transform).IsAssignableFrom(t))
                        AddComponent(t);
        }

        public Transform transform { get { return (Transform)Components[0]; } }

        public GameObject gameObject { get { return this; } }

        public Scene scene { get { return transform.root.gameObject.m_Scene; } }

        public int layer { get; set; }

        public string tag
        {
            get { return m_Tag; }
            // Any string is stored here, whereas Unity throws when the tag is not defined in its
            // tag manager. Likewise, the tag lookups below return nothing for an unknown tag
            // instead of throwing.
            set { m_Tag = value; }
        }

        public bool CompareTag(string tag) { return m_Tag == tag; }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || m_IsAsset || !m_ActiveSelf)
                    return false;
                Transform p = transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        [Obsolete("use activeSelf")]
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public bool isStatic { get; set; }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
                return;
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive)
                EngineHost.HierarchyActiveChanged(this, isActive);
        }

        internal void SetActiveRaw(bool value) { m_ActiveSelf = value; }

        internal void MoveToScene(Scene s)
        {
            m_Scene = s;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform))
                    return transform.UpgradeToRect();
                return transform;
            }
            if (!(transform is RectTransform) && typeof(EventSystems.UIBehaviour).IsAssignableFrom(componentType))
                transform.UpgradeToRect();
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null && !t.IsAbstract)
                        AddComponent(t);
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            Components.Add(c);
            EngineHost.ComponentAdded(c);
            return c;
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            Component c = FindComponent(type);
            // A plain Transform is upgraded in place to a RectTransform and returned, where
            // Unity's GetComponent gives null on an object that has no RectTransform.
            if (c == null && type == typeof(RectTransform))
                return transform.UpgradeToRect();
            if (c == null && EngineHost.IsBlankable(type) && !m_Destroyed)
                c = AddComponent(type);
            return c;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in Components)
                if (!c.m_Destroyed && c.GetType().Name == type)
                    return c;
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = (T)(object)FindComponent(typeof(T));
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in Components)
                if (!c.m_Destroyed && c is T)
                    list.Add((T)(object)c);
            return list.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                    list.Add(c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            Component found = FindInChildren(type, includeInactive);
            if (found == null && EngineHost.IsBlankable(type))
                found = GetComponent(type);
            return found;
        }

        Component FindInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !m_IsAsset)
                return null;
            Component c = FindComponent(type);
            if (c != null)
                return c;
            foreach (Transform child in transform.Children)
            {
                c = child.gameObject.FindInChildren(type, includeInactive);
                if (c != null)
                    return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !m_IsAsset)
                return;
            list.AddRange(GetComponents<T>());
            foreach (Transform child in transform.Children)
                child.gameObject.CollectInChildren(list, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Component c = t.gameObject.FindComponent(typeof(T));
                if (c != null)
                    return (T)(object)c;
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>()
        {
            List<T> list = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
                list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        /// <summary>
        /// The options argument is ignored. With RequireReceiver, Unity logs an error when no
        /// component has the method, while this stub stays silent.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            foreach (Component c in Components.ToArray())
                if (c is MonoBehaviour mb)
                    EngineHost.CallMethod(mb, methodName, value);
        }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            SendMessage(methodName, parameter, options);
            foreach (Transform child in transform.Children.ToArray())
                child.gameObject.BroadcastMessage(methodName, parameter, options);
        }

        /// <summary>Finds an active object by name or path; the stand-in makes a blank one where a scene would hold it.</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            string path = name.TrimStart('/');
            string[] parts = path.Split('/');
            GameObject root = null;
            // The second pass, where active is false, also matches inactive objects, which Unity's
            // Find never returns.
            foreach (bool active in new[] { true, false })
            {
                foreach (GameObject go in EngineHost.SceneRoots())
                {
                    if (go.name != parts[0] || (active && !go.activeInHierarchy))
                        continue;
                    if (parts.Length == 1)
                        return go;
                    if (root == null)
                        root = go;
                    Transform t = go.transform.FindExisting(path.Substring(parts[0].Length + 1));
                    if (t != null)
                        return t.gameObject;
                }
                if (parts.Length == 1)
                {
                    foreach (GameObject go in EngineHost.AllObjects())
                        if (go.name == parts[0] && (!active || go.activeInHierarchy))
                            return go;
                }
            }
            // Unity returns null when nothing matched. This stub instead reuses the first root
            // whose name matched, or makes a new one, and takes the rest of the path from that
            // root's transform.Find.
            if (root == null)
                root = new GameObject(parts[0]);
            return parts.Length == 1 ? root : root.transform.Find(path.Substring(parts[0].Length + 1)).gameObject;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in EngineHost.AllObjects())
                if (go.m_Tag == tag && go.activeInHierarchy)
                    list.Add(go);
            return list.ToArray();
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed)
                return;
            if (activeInHierarchy)
                EngineHost.HierarchyActiveChanged(this, false);
            m_Destroyed = true;
            foreach (Transform child in transform.Children.ToArray())
                child.gameObject.DestroyNow();
            Transform t = transform;
            foreach (Component c in Components.ToArray())
                if (c != t)
                    c.DestroyNow();
            t.SetParentRaw(null);
            t.m_Destroyed = true;
            EngineHost.Unregister(this);
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
