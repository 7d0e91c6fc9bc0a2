// Stand-in for Unity's 3D physics (Rigidbody, colliders, Physics queries), plainly: rigidbodies integrate gravity and
// drag in fixed steps and rest on colliders; dynamic spheres collide with spheres and boxes; triggers and collisions
// raise OnTriggerEnter/Stay/Exit and OnCollisionEnter/Stay/Exit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers = true;
        public static float bounceThreshold = 2f;

        static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>();
        static Dictionary<(Collider, Collider), Collision> contactPairs = new Dictionary<(Collider, Collider), Collision>();
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

        // The project's layer collision matrix: pairs of layers whose colliders pass through each other.
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var key = (Mathf.Min(layer1, layer2), Mathf.Max(layer1, layer2));
            if (ignore) ignoredLayers.Add(key); else ignoredLayers.Remove(key);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return ignoredLayers.Contains((Mathf.Min(layer1, layer2), Mathf.Max(layer1, layer2)));
        }

        internal static void Register(Component c)
        {
            if (c is Collider col) colliders.Add(col);
            if (c is Rigidbody rb) bodies.Add(rb);
        }

        internal static void Reset()
        {
            colliders.Clear();
            bodies.Clear();
            triggerPairs.Clear();
            contactPairs.Clear();
            ignoredLayers.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        static Collider[] Live()
        {
            colliders.RemoveAll(c => c.m_Destroyed);
            return colliders.Where(c => c.enabled && c.gameObject.activeInHierarchy).ToArray();
        }

        internal static void Simulate(float dt)
        {
            bodies.RemoveAll(b => b.m_Destroyed);
            Collider[] live = Live();
            var contacts = new Dictionary<(Collider, Collider), Collision>();
            foreach (Rigidbody rb in bodies.ToArray())
            {
                if (rb.gameObject.activeInHierarchy)
                {
                    rb.Integrate(dt, live, contacts);
                }
            }
            RaiseCollisions(contacts);
            RaiseTriggers(live);
        }

        static void RaiseCollisions(Dictionary<(Collider, Collider), Collision> now)
        {
            foreach (var pair in now)
            {
                string message = contactPairs.ContainsKey(pair.Key) ? "OnCollisionStay" : "OnCollisionEnter";
                Send(pair.Key.Item1, message, pair.Value);
                Send(pair.Key.Item2, message, pair.Value.Reverse());
            }
            var kept = new Dictionary<(Collider, Collider), Collision>(now);
            foreach (var pair in contactPairs)
            {
                if (now.ContainsKey(pair.Key))
                {
                    continue;
                }
                // A sleeping body keeps its contacts quietly.
                Rigidbody rb = pair.Key.Item1 ? pair.Key.Item1.attachedRigidbody : null;
                if (rb != null && rb.IsSleeping() && pair.Key.Item2)
                {
                    kept[pair.Key] = pair.Value;
                    continue;
                }
                Send(pair.Key.Item1, "OnCollisionExit", pair.Value);
                Send(pair.Key.Item2, "OnCollisionExit", pair.Value.Reverse());
            }
            contactPairs = kept;
        }

        // A trigger pair needs a rigidbody on one side, as in Unity.
        static void RaiseTriggers(Collider[] live)
        {
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Length; i++)
            {
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider a = live[i], b = live[j];
                    // This stub does not check pairs against the layers set by
                    // IgnoreLayerCollision, so trigger messages still fire between ignored layers;
                    // in Unity, the layer collision matrix also suppresses trigger messages.
                    if ((a.isTrigger || b.isTrigger) && (a.attachedRigidbody != null || b.attachedRigidbody != null)
                        && a.attachedRigidbody != b.attachedRigidbody && Overlap(a, b))
                    {
                        now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                    }
                }
            }
            foreach (var p in now)
            {
                string message = triggerPairs.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter";
                Send(p.Item1, message, p.Item2);
                Send(p.Item2, message, p.Item1);
            }
            foreach (var p in triggerPairs)
            {
                if (!now.Contains(p))
                {
                    Send(p.Item1, "OnTriggerExit", p.Item2);
                    Send(p.Item2, "OnTriggerExit", p.Item1);
                }
            }
            triggerPairs = now;
        }

        // Physics messages go to the collider's object and to its rigidbody's object, disabled scripts included.
        static void Send(Collider target, string message, object arg)
        {
            if (!target)
            {
                return;
            }
            var objects = new List<GameObject> { target.gameObject };
            Rigidbody rb = target.attachedRigidbody;
            if (rb != null && rb.gameObject != target.gameObject)
            {
                objects.Add(rb.gameObject);
            }
            foreach (GameObject go in objects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour && !c.m_Destroyed && Lifecycle.FindMethod(c.GetType(), message) != null)
                    {
                        Lifecycle.CallMethod(c, message, arg);
                    }
                }
            }
        }

        // Shapes in world space: spheres, and boxes (oriented).
        internal static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider sa)
            {
                return Penetration(sa.WorldCenter, sa.WorldRadius, b, out _, out _);
            }
            if (b is SphereCollider sb)
            {
                return Penetration(sb.WorldCenter, sb.WorldRadius, a, out _, out _);
            }
            // This stub tests two non-sphere colliders by their axis-aligned world bounds, so
            // rotated boxes can count as overlapping when their shapes do not touch; Unity tests
            // the exact shapes.
            Bounds ba = a.bounds, bb = b.bounds;
            return ba.min.x <= bb.max.x && ba.max.x >= bb.min.x && ba.min.y <= bb.max.y && ba.max.y >= bb.min.y && ba.min.z <= bb.max.z && ba.max.z >= bb.min.z;
        }

        // Whether a sphere overlaps the collider; normal points from the collider toward the sphere centre.
        internal static bool Penetration(Vector3 center, float radius, Collider other, out Vector3 normal, out float depth)
        {
            normal = Vector3.up;
            depth = 0f;
            if (other is SphereCollider s)
            {
                Vector3 d = center - s.WorldCenter;
                float dist = d.magnitude, sum = radius + s.WorldRadius;
                if (dist >= sum)
                {
                    return false;
                }
                normal = dist > 1E-06f ? d / dist : Vector3.up;
                depth = sum - dist;
                return true;
            }
            other.WorldBox(out Vector3 bc, out Quaternion rot, out Vector3 half);
            Vector3 local = Quaternion.Inverse(rot) * (center - bc);
            Vector3 closest = new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), Mathf.Clamp(local.z, -half.z, half.z));
            Vector3 diff = local - closest;
            float sq = diff.sqrMagnitude;
            if (sq > 1E-12f)
            {
                if (sq >= radius * radius)
                {
                    return false;
                }
                float dist = Mathf.Sqrt(sq);
                normal = rot * (diff / dist);
                depth = radius - dist;
                return true;
            }
            // Centre inside the box: out through the nearest face.
            float best = float.MaxValue;
            Vector3 n = Vector3.up;
            for (int axis = 0; axis < 3; axis++)
            {
                for (int sign = -1; sign <= 1; sign += 2)
                {
                    float gap = half[axis] - sign * local[axis];
                    if (gap < best)
                    {
                        best = gap;
                        n = Vector3.zero;
                        n[axis] = sign;
                    }
                }
            }
            normal = rot * n;
            depth = best + radius;
            return true;
        }

        static bool Accept(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            if ((layerMask & (1 << c.gameObject.layer)) == 0)
            {
                return false;
            }
            return !c.isTrigger || q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
        }

        static IEnumerable<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            direction = direction.normalized;
            foreach (Collider c in Live())
            {
                if (Accept(c, layerMask, q) && c.Raycast(origin, direction, radius, maxDistance, out RaycastHit hit))
                {
                    yield return hit;
                }
            }
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(origin, direction, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal); }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return SphereCast(origin, 0f, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = default;
            bool found = false;
            foreach (RaycastHit hit in Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction))
            {
                if (!found || hit.distance < hitInfo.distance)
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers, QueryTriggerInteraction.UseGlobal); }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Live().Where(c => Accept(c, layerMask, queryTriggerInteraction) && Penetration(position, radius, c, out _, out _)).ToArray();
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return m_Collider; } }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    public class Collision
    {
        internal Collider m_Self;
        internal Collider m_Other;
        internal ContactPoint[] m_Contacts;

        public Collider collider { get { return m_Other; } }
        public ContactPoint[] contacts { get { return m_Contacts; } }
        public Vector3 impulse { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }

        // The same contact seen from the other collider.
        internal Collision Reverse()
        {
            return new Collision
            {
                m_Self = m_Other,
                m_Other = m_Self,
                m_Contacts = m_Contacts.Select(c => new ContactPoint { point = c.point, normal = -c.normal, thisCollider = c.otherCollider, otherCollider = c.thisCollider }).ToArray(),
                impulse = -impulse,
                relativeVelocity = -relativeVelocity
            };
        }
    }
}
