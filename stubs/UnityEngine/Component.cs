// Stand-in for UnityEngine.Component and Behaviour (Unity engine).
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;

        internal void Attach(GameObject go) { m_GameObject = go; }

        internal override string GetName() { return m_GameObject != null ? m_GameObject.name : base.GetName(); }
        internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; else base.SetName(value); }

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        /// <summary>
        /// This compares the text only; Unity reports an error when the tag is not defined in the
        /// project.
        /// </summary>
        public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, options); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_OnEnabled;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (!m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy)
                {
                    if (value)
                    {
                        Lifecycle.Activate(this);
                    }
                    else
                    {
                        Lifecycle.Deactivate(this, false);
                    }
                }
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }
}
