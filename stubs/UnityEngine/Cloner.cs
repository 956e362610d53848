// Stand-in for the Unity engine (no renderer, physics, sound or scene files): the deep copy behind Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        /// <summary>Copies the hierarchy and its components; references inside it point at the copies.</summary>
        internal static GameObject CloneHierarchy(GameObject source, Transform parent, bool worldPositionStays)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            EngineHost.BeginDefer();
            try
            {
                GameObject clone = CopyObjects(source, parent, map);
                clone.name = source.name + "(Clone)";
                // With a parent and worldPositionStays true, the clone still gets the source's
                // local values under the new parent, unlike Unity, which then keeps the source's
                // world position.
                if (parent == null || !worldPositionStays)
                {
                    clone.transform.localPosition = source.transform.localPosition;
                    clone.transform.localRotation = source.transform.localRotation;
                }
                foreach (KeyValuePair<Object, Object> kv in map)
                    if (kv.Key is Component c && !(c is Transform))
                        CopyFields(c, (Component)kv.Value, map);
                return clone;
            }
            finally
            {
                EngineHost.EndDefer();
            }
        }

        static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, null, source.transform is RectTransform);
            go.SetActiveRaw(source.activeSelf);
            go.tag = source.tag;
            go.layer = source.layer;
            if (parent != null)
                go.transform.SetParentRaw(parent);
            go.m_Scene = parent != null ? parent.root.gameObject.m_Scene : SceneManagement.SceneManager.GetActiveScene();
            CopyTransform(source.transform, go.transform);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.Components.ToArray())
            {
                if (c is Transform || c.m_Destroyed)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.Children.ToArray())
                CopyObjects(child.gameObject, go.transform, map);
            foreach (Component c in go.Components.ToArray())
                if (!(c is Transform))
                    EngineHost.ComponentAdded(c);
            return go;
        }

        static void CopyTransform(Transform from, Transform to)
        {
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform a && to is RectTransform b)
            {
                b.anchorMin = a.anchorMin;
                b.anchorMax = a.anchorMax;
                b.pivot = a.pivot;
                b.sizeDelta = a.sizeDelta;
            }
        }

        /// <summary>
        /// Every instance field is copied, private and non-serialized ones included, unlike Unity,
        /// which copies only serialized fields; any other reference value, such as a serializable
        /// class instance, is shared with the source, where Unity gives the clone its own copy.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && !f.FieldType.IsValueType && typeof(ICollection).IsAssignableFrom(f.FieldType))
                        continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
            if (from is Behaviour b)
                ((Behaviour)to).SetEnabledRaw(b.enabled);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : value;
            }
            if (value is Array arr && !arr.GetType().GetElementType().IsPrimitive)
            {
                Array copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(Remap(item, map));
                return copy;
            }
            if (value is Events.UnityEventBase e)
                return e.CopyPersistent(o => (Object)Remap(o, map));
            return value;
        }
    }
}
