// Stands in for the Unity engine: colliders and ray casts against them, rigidbodies and contacts.
// Contacts are delivered by the host with SendMessage: there is no collision simulation.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider == null ? null : collider.transform;
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>Distance along the ray (origin and direction in this collider's frame) to its surface, or null.
        /// A ray that starts inside does not hit.</summary>
        internal virtual float? Enter(Vector3 o, Vector3 d) => null;

        internal float? Cast(Ray ray)
        {
            // Only position and rotation enter the cast, because this stub keeps no scale, unlike
            // Unity, where a collider's shape grows with its transform's scale.
            Quaternion inv = transform.rotation.Inverse();
            return Enter(inv * (ray.origin - transform.position), inv * ray.direction);
        }

        internal static float? SphereEnter(Vector3 o, Vector3 d, Vector3 centre, float radius)
        {
            Vector3 m = o - centre;
            float c = Vector3.Dot(m, m) - radius * radius;
            if (c <= 0) return null;
            float b = Vector3.Dot(m, d), disc = b * b - c;
            if (b > 0 || disc < 0) return null;
            return -b - (float)Math.Sqrt(disc);
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override float? Enter(Vector3 o, Vector3 d) => SphereEnter(o, d, Vector3.zero, radius);
    }

    public class BoxCollider : Collider
    {
        /// <summary>
        /// There is no centre offset, so the box always sits on the transform's origin, unlike
        /// Unity's BoxCollider, which has a center.
        /// </summary>
        public Vector3 size = new Vector3(1, 1, 1);
        internal override float? Enter(Vector3 o, Vector3 d)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-8f)
                {
                    if (Math.Abs(os[i]) > hs[i]) return null;
                    continue;
                }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near > 0 && near <= far ? near : (float?)null;
        }
    }

    /// <summary>Upright along its local y axis.</summary>
    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2;
        internal override float? Enter(Vector3 o, Vector3 d)
        {
            float half = Math.Max(height / 2 - radius, 0);
            float along = Mathf.Clamp(o.y, -half, half);
            if ((o - new Vector3(0, along, 0)).sqrMagnitude <= radius * radius) return null;
            float? best = null;
            float a = d.x * d.x + d.z * d.z, b = o.x * d.x + o.z * d.z, c = o.x * o.x + o.z * o.z - radius * radius;
            if (a > 1e-8f && b * b - a * c >= 0)
            {
                float t = (-b - (float)Math.Sqrt(b * b - a * c)) / a;
                float y = o.y + t * d.y;
                if (t > 0 && y >= -half && y <= half) best = t;
            }
            foreach (float cy in new[] { -half, half })
            {
                float? t = SphereEnter(o, d, new Vector3(0, cy, 0), radius);
                if (t.HasValue && (best == null || t < best)) best = t;
            }
            return best;
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) =>
            Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity);

        /// <summary>The nearest enabled collider of an active object along the ray, within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            var ray = new Ray(origin, direction);
            hitInfo = default;
            float best = maxDistance;
            foreach (var col in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()))
            {
                if (!col.enabled) continue;
                float? t = col.Cast(ray);
                if (t.HasValue && t.Value <= best)
                {
                    best = t.Value;
                    hitInfo = new RaycastHit { collider = col, point = ray.origin + ray.direction * t.Value, distance = t.Value };
                }
            }
            return hitInfo.collider != null;
        }
    }

    public enum RigidbodyConstraints { None = 0, FreezePosition = 14 }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Velocity is only stored: nothing here moves the body by it or applies gravity, unlike
        /// Unity, whose physics step does both.
        /// </summary>
        public Vector3 velocity { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public bool useGravity { get; set; } = true;
    }

    /// <summary>A contact, made by the host that delivers it with SendMessage("OnCollisionEnter", collision).</summary>
    public class Collision
    {
        public Collider collider { get; }
        public Collision(Collider collider) { this.collider = collider; }
    }
}
