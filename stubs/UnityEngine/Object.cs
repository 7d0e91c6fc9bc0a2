// Stand-in for UnityEngine.Object (Unity engine): Unity null semantics, Destroy, Instantiate, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextInstanceID = 1;

        internal bool m_Destroyed;
        string m_Name = "";
        int m_InstanceID = nextInstanceID++;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value ?? ""; }

        public int GetInstanceID() { return m_InstanceID; }

        internal Object ShallowCopy()
        {
            var copy = (Object)MemberwiseClone();
            copy.m_InstanceID = nextInstanceID++;
            return copy;
        }

        internal static bool IsAlive(Object o) { return (object)o != null && !o.m_Destroyed; }

        public static implicit operator bool(Object exists) { return IsAlive(exists); }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null, yNull = (object)y == null;
            if (xNull && yNull)
            {
                return true;
            }
            if (yNull)
            {
                return x.m_Destroyed;
            }
            if (xNull)
            {
                return y.m_Destroyed;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // Destruction takes effect at the end of the frame, as in Unity.
        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsAlive(obj))
            {
                Lifecycle.QueueDestroy(obj, Time.time + t);
            }
        }

        public static void DestroyImmediate(Object obj) { Lifecycle.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsAlive(go))
            {
                // For a child object, this stub moves the whole root hierarchy to the
                // don't-destroy scene, while Unity logs a warning that DontDestroyOnLoad works
                // only for root objects.
                SceneManagement.SceneManager.MoveToDontDestroyOnLoad(go.transform.root.gameObject);
            }
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        // Active scene objects only (as Unity): components of active game objects, or active game objects.
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Lifecycle.AllGameObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, false, null, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, false, position, rotation);
        }
    }
}
