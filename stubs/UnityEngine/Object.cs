// Stand-in for the Unity engine (no renderer, physics, sound or scene files): UnityEngine.Object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId = 1;
        readonly int m_InstanceID = s_NextId++;
        string m_Name;
        internal bool m_Destroyed;

        public string name
        {
            get { return m_Name ?? ""; }
            set { m_Name = value; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return m_InstanceID; }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public override int GetHashCode() { return m_InstanceID; }

        /// <summary>
        /// Two different destroyed objects are not equal here, whereas Unity's Equals treats both
        /// as null and so equal.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && m_Destroyed); }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
                return;
            EngineHost.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

        /// <summary>
        /// allowDestroyingAssets is ignored and any live object is destroyed, while Unity refuses
        /// to destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj))
                return;
            obj.DestroyNow();
        }

        internal virtual void DestroyNow() { m_Destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null)
                return;
            go.transform.root.gameObject.MoveToScene(SceneManagement.Scene.DontDestroy);
            foreach (MonoBehaviour mb in go.transform.root.gameObject.GetComponentsInChildren<MonoBehaviour>(true))
                foreach (GameObject blank in mb.m_Blanks)
                    if (blank != null && blank.transform.parent == null)
                        blank.MoveToScene(SceneManagement.Scene.DontDestroy);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }

        public static Object Instantiate(Object original) { return Instantiate(original, null, false); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Instantiate(original, position, rotation, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            Object copy = Instantiate(original, parent, false);
            Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return copy;
        }

        public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null)
            {
                // MemberwiseClone copies every field without running initializers, so the copy
                // keeps the original's instance ID and hash code and shares its reference-type
                // fields; Unity gives each copy a new instance ID.
                Object asset = (Object)original.MemberwiseClone();
                asset.m_Destroyed = false;
                asset.name = original.name + "(Clone)";
                return asset;
            }
            GameObject source = go ?? comp.gameObject;
            GameObject clone = Cloner.CloneHierarchy(source, parent, instantiateInWorldSpace);
            if (go != null)
                return clone;
            int index = source.Components.IndexOf(comp);
            return clone.Components[index];
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in EngineHost.FindObjects(type))
                return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in EngineHost.FindObjects(typeof(T)))
                list.Add((T)o);
            return list.ToArray();
        }

        public static Object[] FindObjectsOfType(Type type) { return new List<Object>(EngineHost.FindObjects(type)).ToArray(); }
    }

    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
}
