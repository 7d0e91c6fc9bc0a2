// Stand-in for UnityEngine.GameObject (Unity engine).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        // A prefab asset (Resources, asset bundles, placeholder prefabs): outside every scene, never runs.
        internal bool m_IsAsset;
        internal SceneManagement.Scene m_Scene;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            SetName(name);
            m_IsAsset = Lifecycle.creatingAssets > 0;
            // Every object gets a RectTransform here; Unity gives a GameObject made this way a
            // plain Transform.
            m_Transform = new RectTransform();
            m_Transform.Attach(this);
            this.components.Add(m_Transform);
            Lifecycle.Register(this);
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }
        /// <summary>
        /// Any int is stored here; Unity keeps layers within 0 to 31 and logs an error otherwise.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return m_Tag; }
            // Any non-empty string is accepted here; Unity throws a UnityException for a tag not
            // defined in the project.
            set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf || m_IsAsset)
                {
                    return false;
                }
                Transform parent = m_Transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Destroyed || value == m_ActiveSelf)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was != activeInHierarchy)
            {
                Lifecycle.HierarchyActiveChanged(this, !was);
            }
        }

        public bool CompareTag(string tag) { return m_Tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType) { return Lifecycle.AddComponent(this, componentType, true); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() { return components.Where(c => !c.m_Destroyed).OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (GameObject go in Walk(this, includeInactive))
            {
                T c = go.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Walk(this, includeInactive).SelectMany(go => go.GetComponents<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy || t.gameObject.m_IsAsset)
                {
                    T c = t.gameObject.GetComponent<T>();
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return default;
        }

        // The object and its descendants, depth first; inactive branches are skipped unless asked for
        // (prefab assets count as active, so their components can be found before they are instantiated).
        internal static IEnumerable<GameObject> Walk(GameObject root, bool includeInactive)
        {
            if (root.m_Destroyed || (!includeInactive && !root.activeInHierarchy && !(root.m_IsAsset && root.m_ActiveSelf)))
            {
                yield break;
            }
            yield return root;
            foreach (Transform child in root.m_Transform.children.ToArray())
            {
                foreach (GameObject go in Walk(child.gameObject, includeInactive))
                {
                    yield return go;
                }
            }
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Lifecycle.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in Walk(this, false).ToList())
            {
                received |= Lifecycle.SendMessage(go, methodName, parameter);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                foreach (GameObject root in Lifecycle.AllGameObjects().Where(g => g.transform.parent == null && g.activeInHierarchy))
                {
                    string rest = name.TrimStart('/');
                    int slash = rest.IndexOf('/');
                    if (root.name == rest.Substring(0, slash))
                    {
                        Transform t = root.transform.Find(rest.Substring(slash + 1));
                        if (t != null && t.gameObject.activeInHierarchy)
                        {
                            return t.gameObject;
                        }
                    }
                }
                return null;
            }
            return Lifecycle.AllGameObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

        /// <summary>
        /// An unknown tag just matches nothing here; Unity throws a UnityException for a tag not
        /// defined in the project.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Lifecycle.AllGameObjects().Where(g => g.activeInHierarchy && g.CompareTag(tag)).ToArray();
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
