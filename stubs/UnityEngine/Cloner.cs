// Stand-in for Unity's Instantiate: copies an object tree, its components' serialized fields (engine components:
// their whole state) and remaps references that point inside the copied tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var nodes = new List<GameObject>();
            Lifecycle.creatingAssets++;
            GameObject root;
            try
            {
                root = CloneNode(source, null, map, nodes);
            }
            finally
            {
                Lifecycle.creatingAssets--;
            }
            foreach (var pair in map)
            {
                if (pair.Key is Component c)
                {
                    CopyFields(c, (Component)pair.Value, map);
                }
            }
            root.name = source.name + "(Clone)";
            Transform t = root.transform;
            if (parent != null)
            {
                t.SetParent(parent, false);
                if (worldPositionStays)
                {
                    t.position = source.transform.position;
                    t.rotation = source.transform.rotation;
                }
            }
            else if (source.transform.parent != null)
            {
                t.localPosition = source.transform.position;
                t.localRotation = source.transform.rotation;
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            bool asset = parent != null && parent.gameObject.m_IsAsset;
            foreach (GameObject go in nodes)
            {
                go.m_IsAsset = asset;
            }
            if (parent == null)
            {
                SceneManagement.SceneManager.AddRoot(root);
            }
            if (root.activeInHierarchy)
            {
                Lifecycle.HierarchyActiveChanged(root, true);
            }
            return map[original];
        }

        static GameObject CloneNode(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> nodes)
        {
            var go = new GameObject(src.name);
            nodes.Add(go);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            foreach (Component c in src.components)
            {
                if (!(c is Transform) && !c.m_Destroyed)
                {
                    map[c] = Lifecycle.AddComponent(go, c.GetType(), false);
                }
            }
            foreach (Transform child in src.transform.children)
            {
                if (!child.m_Destroyed)
                {
                    CloneNode(child.gameObject, go.transform, map, nodes);
                }
            }
            return go;
        }

        // Game scripts: their serialized fields (the rest keep their initial values, as in Unity);
        // engine components: every field of their own state.
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src.GetType().Assembly != typeof(Object).Assembly)
            {
                foreach (FieldInfo f in Placeholders.SerializedFields(src.GetType()))
                {
                    f.SetValue(dst, Map(f.GetValue(src), map, 0));
                }
                if (src is Behaviour sb)
                {
                    ((Behaviour)dst).m_Enabled = sb.m_Enabled;
                }
                return;
            }
            for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name == "children" || f.Name == "m_Parent" || f.Name == "m_OnEnabled" || f.Name == "m_Started" || f.IsInitOnly && !(f.GetValue(src) is IList))
                    {
                        continue;
                    }
                    object v = Map(f.GetValue(src), map, 0);
                    if (f.IsInitOnly)
                    {
                        var list = (IList)f.GetValue(dst);
                        list.Clear();
                        foreach (object o in (IList)v)
                        {
                            list.Add(o);
                        }
                    }
                    else
                    {
                        f.SetValue(dst, v);
                    }
                }
            }
        }

        static object Map(object v, Dictionary<Object, Object> map, int level)
        {
            switch (v)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object m) ? m : o;
                case Events.UnityEventBase e:
                    // A serialized UnityEvent becomes a new event with no listeners here; Unity
                    // copies its persistent listeners to the clone.
                    return Activator.CreateInstance(e.GetType(), true);
                case string _:
                    return v;
                case Array a:
                    {
                        Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                        for (int i = 0; i < a.Length; i++)
                        {
                            copy.SetValue(Map(a.GetValue(i), map, level), i);
                        }
                        return copy;
                    }
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    {
                        var copy = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object item in list)
                        {
                            copy.Add(Map(item, map, level));
                        }
                        return copy;
                    }
            }
            Type t = v.GetType();
            // Nested serializable objects are copied only five levels deep here, and deeper ones
            // stay shared with the source; Unity's serialization goes to depth ten. Each copied
            // object also receives every instance field, private and [NonSerialized] ones
            // included, while Unity copies only serialized fields.
            if (t.IsClass && level < 5 && Placeholders.IsSerializableClass(t))
            {
                object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    f.SetValue(copy, Map(f.GetValue(v), map, level + 1));
                }
                return copy;
            }
            return v;
        }
    }
}
