// Stand-in for UnityEngine Rect, Ray, Plane, Bounds and LayerMask (Unity engine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        /// <summary>
        /// Unlike Unity's Rect, these four edge properties have no setters, so a rectangle can only
        /// be resized through x, y, width and height.
        /// </summary>
        public float xMin { get { return x; } }
        public float yMin { get { return y; } }
        public float xMax { get { return x + width; } }
        public float yMax { get { return y + height; } }
        public Vector2 size { get { return new Vector2(width, height); } }
        public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
    }

    public struct Ray
    {
        Vector3 m_Origin;
        Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
    }

    public struct Plane
    {
        Vector3 m_Normal;
        float m_Distance;

        public Plane(Vector3 inNormal, Vector3 inPoint) { m_Normal = inNormal.normalized; m_Distance = -Vector3.Dot(m_Normal, inPoint); }

        public bool Raycast(Ray ray, out float enter)
        {
            float vdot = Vector3.Dot(ray.direction, m_Normal);
            float ndot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
            if (Mathf.Abs(vdot) < 1E-06f)
            {
                enter = 0f;
                return false;
            }
            enter = ndot / vdot;
            return enter > 0f;
        }
    }

    [Serializable]
    public struct Bounds
    {
        Vector3 m_Center;
        Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
        public Vector3 min { get { return m_Center - m_Extents; } }
        public Vector3 max { get { return m_Center + m_Extents; } }

        public void Encapsulate(Vector3 point)
        {
            Vector3 a = Vector3.Min(min, point), b = Vector3.Max(max, point);
            m_Center = (a + b) * 0.5f;
            m_Extents = (b - a) * 0.5f;
        }
    }

    [Serializable]
    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };

        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask m) { return m.m_Mask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { m_Mask = i }; }

        // Layers a project defines in its settings; the host may add its names (unknown names get the next free user layer).
        public static int NameToLayer(string layerName)
        {
            lock (layers)
            {
                if (!layers.TryGetValue(layerName, out int layer))
                {
                    // Unity returns -1 for a name the project does not define, but this stub
                    // assigns one instead: layer 8 or the next free layer above it, so the first
                    // two unknown names get 8 and 9.
                    layer = 8;
                    while (layers.ContainsValue(layer))
                    {
                        layer++;
                    }
                    layers[layerName] = layer;
                }
                return layer;
            }
        }
    }
}
