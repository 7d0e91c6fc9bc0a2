// Stand-in for UnityEngine.Transform, RectTransform and Space (Unity engine): hierarchy and local/world placement.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform m_Parent;
        Vector3 m_LocalPosition;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null)
                {
                    t = t.m_Parent;
                }
                return t;
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return children[index];
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == this || m_Parent == parent && parent != null)
            {
                return;
            }
            for (Transform t = parent; t != null; t = t.m_Parent)
            {
                if (t == this)
                {
                    return;
                }
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if (m_Parent != null)
            {
                m_Parent.children.Remove(this);
            }
            else
            {
                SceneManagement.SceneManager.RemoveRoot(gameObject);
            }
            m_Parent = parent;
            if (parent != null)
            {
                parent.children.Add(this);
                if (!gameObject.m_IsAsset && parent.gameObject.m_IsAsset)
                {
                    MarkAsset(this);
                }
            }
            else
            {
                SceneManagement.SceneManager.AddRoot(gameObject);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = parent != null ? parent.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (wasActive != gameObject.activeInHierarchy)
            {
                Lifecycle.HierarchyActiveChanged(gameObject, !wasActive);
            }
        }

        static void MarkAsset(Transform t)
        {
            t.gameObject.m_IsAsset = true;
            foreach (Transform c in t.children)
            {
                MarkAsset(c);
            }
        }

        static float Div(float a, float b) { return b == 0f ? a : a / b; }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place here, unlike Unity, where the index reorders the
            // scene's root objects.
            if (m_Parent != null)
            {
                m_Parent.children.Remove(this);
                m_Parent.children.Insert(Mathf.Clamp(index, 0, m_Parent.children.Count), this);
            }
        }

        // A path of child names separated by '/'; inactive children are found too.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                {
                    if (c.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

        public Vector3 TransformPoint(Vector3 position) { return this.position + rotation * Vector3.Scale(lossyScale, position); }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (position - this.position);
            Vector3 s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
    }

    // Every object carries a RectTransform here, so UI casts of `transform` always hold.
    public class RectTransform : Transform
    {
        /// <summary>
        /// Anchors are not modelled, so this is just the local x and y, unlike Unity, where it is
        /// measured from the anchor reference point; rect below likewise comes from sizeDelta and
        /// pivot alone.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// A plain stored value, unlike Unity, where offsetMax is derived from anchors, position
        /// and sizeDelta.
        /// </summary>
        public Vector2 offsetMax { get; set; }

        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }
    }

    public enum Space
    {
        World,
        Self
    }
}
