// Stand-in for UnityEngine.Rigidbody, Collider, SphereCollider, BoxCollider, MeshCollider (Unity engine).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        Vector3 m_Velocity;
        Vector3 m_AngularVelocity;
        Vector3 pendingVelocityChange;
        Vector3 pendingAngularChange;
        bool m_Sleeping;
        int slowSteps;

        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public float sleepThreshold { get; set; } = 0.005f;
        public float maxAngularVelocity { get; set; } = 7f;

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; WakeUp(); }
        }

        /// <summary>
        /// Writes the transform at once. Unity's Rigidbody.position setter only updates the
        /// transform after the next physics step.
        /// </summary>
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        // Applied at the next physics step, as in Unity.
        public void AddForce(Vector3 force, ForceMode mode)
        {
            pendingVelocityChange += Change(force, mode);
            WakeUp();
        }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            pendingAngularChange += Change(torque, mode);
            WakeUp();
        }

        Vector3 Change(Vector3 v, ForceMode mode)
        {
            float dt = Time.fixedDeltaTime, m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: return v * dt / m;
                case ForceMode.Acceleration: return v * dt;
                case ForceMode.Impulse: return v / m;
                default: return v;
            }
        }

        public void Sleep()
        {
            m_Sleeping = true;
            m_Velocity = m_AngularVelocity = Vector3.zero;
        }

        public bool IsSleeping() { return m_Sleeping; }

        public void WakeUp()
        {
            m_Sleeping = false;
            slowSteps = 0;
        }

        List<Collider> OwnColliders()
        {
            var list = new List<Collider>();
            foreach (Collider c in GetComponentsInChildren<Collider>())
            {
                if (c.enabled && !c.isTrigger && c.attachedRigidbody == this)
                {
                    list.Add(c);
                }
            }
            return list;
        }

        internal void Integrate(float dt, Collider[] live, Dictionary<(Collider, Collider), Collision> contacts)
        {
            if (isKinematic)
            {
                pendingVelocityChange = pendingAngularChange = Vector3.zero;
                return;
            }
            if (m_Sleeping)
            {
                return;
            }
            Vector3 v = m_Velocity + pendingVelocityChange;
            Vector3 w = m_AngularVelocity + pendingAngularChange;
            pendingVelocityChange = pendingAngularChange = Vector3.zero;
            if (useGravity)
            {
                v += Physics.gravity * dt;
            }
            v *= 1f / (1f + drag * dt);
            w *= 1f / (1f + angularDrag * dt);
            if (w.magnitude > maxAngularVelocity)
            {
                w = w.normalized * maxAngularVelocity;
            }
            transform.position += v * dt;
            if (w.sqrMagnitude > 1E-12f)
            {
                transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
            }
            // Dynamic spheres are pushed out of the colliders they sink into; the velocity into the surface is removed.
            foreach (Collider own in OwnColliders())
            {
                if (!(own is SphereCollider sphere))
                {
                    continue;
                }
                foreach (Collider other in live)
                {
                    if (other.isTrigger || other.attachedRigidbody == this || Physics.GetIgnoreLayerCollision(own.gameObject.layer, other.gameObject.layer))
                    {
                        continue;
                    }
                    if (!Physics.Penetration(sphere.WorldCenter, sphere.WorldRadius, other, out Vector3 n, out float depth))
                    {
                        continue;
                    }
                    transform.position += n * depth;
                    float vn = Vector3.Dot(v, n);
                    Vector3 impulse = Vector3.zero;
                    if (vn < 0f)
                    {
                        // Uses the higher bounciness of the two colliders. Unity's default physic
                        // material averages the two values instead.
                        float bounce = -vn > Physics.bounceThreshold ? Mathf.Max(own.bounciness, other.bounciness) : 0f;
                        Vector3 dv = -(1f + bounce) * vn * n;
                        v += dv;
                        impulse = dv * mass;
                    }
                    Vector3 c = sphere.WorldCenter - n * sphere.WorldRadius;
                    var key = (own, other);
                    if (!contacts.ContainsKey(key))
                    {
                        contacts[key] = new Collision
                        {
                            m_Self = own,
                            m_Other = other,
                            m_Contacts = new[] { new ContactPoint { point = c, normal = n, thisCollider = own, otherCollider = other } },
                            impulse = impulse,
                            relativeVelocity = -(m_Velocity + pendingVelocityChange)
                        };
                    }
                }
            }
            m_Velocity = v;
            m_AngularVelocity = w;
            // Sleeps after a while below the energy threshold, as PhysX does.
            if (0.5f * v.sqrMagnitude < sleepThreshold && 0.5f * w.sqrMagnitude < sleepThreshold)
            {
                if (++slowSteps >= 10)
                {
                    Sleep();
                }
            }
            else
            {
                slowSteps = 0;
            }
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        internal float bounciness;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                WorldBox(out Vector3 c, out Quaternion r, out Vector3 h);
                var b = new Bounds(c, Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    b.Encapsulate(c + r * new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
                }
                return b;
            }
        }

        internal abstract void WorldBox(out Vector3 center, out Quaternion rotation, out Vector3 halfExtents);

        // Ray (radius 0) or sphere cast against this shape.
        internal virtual bool Raycast(Vector3 origin, Vector3 dir, float radius, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            WorldBox(out Vector3 c, out Quaternion rot, out Vector3 half);
            // A sphere cast is tested against the box grown by the radius on each axis. Near edges
            // and corners it therefore hits earlier, and with different normals, than Unity's
            // rounded sweep.
            half += new Vector3(radius, radius, radius);
            Quaternion inv = Quaternion.Inverse(rot);
            Vector3 o = inv * (origin - c), d = inv * dir;
            float tMin = 0f, tMax = maxDistance;
            int hitAxis = -1;
            float hitSign = 0f;
            for (int a = 0; a < 3; a++)
            {
                if (Mathf.Abs(d[a]) < 1E-9f)
                {
                    if (o[a] < -half[a] || o[a] > half[a]) return false;
                    continue;
                }
                float t1 = (-half[a] - o[a]) / d[a], t2 = (half[a] - o[a]) / d[a];
                float sign = -1f;
                if (t1 > t2)
                {
                    float tmp = t1; t1 = t2; t2 = tmp;
                    sign = 1f;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    hitAxis = a;
                    hitSign = sign;
                }
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            if (hitAxis < 0)
            {
                // The origin starts inside: Unity reports no hit for that collider.
                return false;
            }
            Vector3 n = Vector3.zero;
            n[hitAxis] = hitSign;
            Vector3 normal = rot * n;
            hit = new RaycastHit { m_Collider = this, distance = tMin, normal = normal, point = origin + dir * tMin - normal * radius };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override void WorldBox(out Vector3 c, out Quaternion rotation, out Vector3 halfExtents)
        {
            c = transform.TransformPoint(center);
            rotation = transform.rotation;
            Vector3 s = transform.lossyScale;
            halfExtents = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
        }
    }

    // Treated as a unit box scaled by its transform (no meshes here).
    public class MeshCollider : Collider
    {
        internal override void WorldBox(out Vector3 c, out Quaternion rotation, out Vector3 halfExtents)
        {
            var b = new Bounds(Vector3.zero, Vector3.one);
            c = transform.TransformPoint(b.center);
            rotation = transform.rotation;
            halfExtents = Vector3.Scale(b.extents, transform.lossyScale);
            halfExtents = new Vector3(Mathf.Abs(halfExtents.x), Mathf.Abs(halfExtents.y), Mathf.Abs(halfExtents.z));
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        internal override void WorldBox(out Vector3 c, out Quaternion rotation, out Vector3 halfExtents)
        {
            c = WorldCenter;
            rotation = Quaternion.identity;
            halfExtents = Vector3.one * WorldRadius;
        }

        internal override bool Raycast(Vector3 origin, Vector3 dir, float radius, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            float r = WorldRadius + radius;
            Vector3 m = origin - WorldCenter;
            float b = Vector3.Dot(m, dir), c = m.sqrMagnitude - r * r;
            if (c > 0f && b > 0f)
            {
                return false;
            }
            float disc = b * b - c;
            if (disc < 0f || c <= 0f)
            {
                return false;
            }
            float t = -b - Mathf.Sqrt(disc);
            if (t > maxDistance)
            {
                return false;
            }
            Vector3 p = origin + dir * t;
            Vector3 n = (p - WorldCenter).normalized;
            hit = new RaycastHit { m_Collider = this, distance = t, normal = n, point = p - n * radius };
            return true;
        }
    }
}
