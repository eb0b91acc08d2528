// Stand-in for Unity's physics, plain: box, sphere and capsule colliders (boxes and capsules as their
// axis-aligned bounds), layers, OverlapSphere and Raycast, and rigidbodies moved by their velocity with
// no gravity and no collision response. Triggers are found by the frame loop (Engine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
    }

    public enum ForceMode { Force, Acceleration }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool freezeRotation, isKinematic;

        /// <summary>A force acts for one fixed step of 0.02 s, on a mass of 1.</summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += force * 0.02f;
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        protected Vector3 worldCenter { get { return transform.TransformPoint(center); } }
        public abstract Bounds bounds { get; }

        internal virtual float Distance(Vector3 p) { return Vector3.Distance(bounds.ClosestPoint(p), p); }
        internal virtual bool Contains(Vector3 p) { return bounds.Contains(p); }

        internal bool Overlaps(Collider other)
        {
            SphereCollider s = this as SphereCollider, o = other as SphereCollider;
            if (s != null) return other.Distance(s.WorldCenter) <= s.radius;
            if (o != null) return Distance(o.WorldCenter) <= o.radius;
            Bounds a = bounds, b = other.bounds;
            return Math.Abs(a.center.x - b.center.x) <= a.extents.x + b.extents.x
                && Math.Abs(a.center.y - b.center.y) <= a.extents.y + b.extents.y
                && Math.Abs(a.center.z - b.center.z) <= a.extents.z + b.extents.z;
        }

        /// <summary>The distance along the ray to the surface, or -1 when it misses.</summary>
        internal virtual float Ray(Vector3 o, Vector3 d)
        {
            Bounds b = bounds;
            Vector3 lo = b.min, hi = b.max;
            float tmin = 0, tmax = float.MaxValue;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, los = { lo.x, lo.y, lo.z }, his = { hi.x, hi.y, hi.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (os[i] < los[i] || os[i] > his[i]) return -1;
                    continue;
                }
                float t1 = (los[i] - os[i]) / ds[i], t2 = (his[i] - os[i]) / ds[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return -1;
            }
            return tmin;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        /// <summary>
        /// The size and center are not multiplied by the transform's scale. Unity scales a box
        /// collider by its transform, and does the same for sphere and capsule radii and heights.
        /// </summary>
        public override Bounds bounds { get { return new Bounds(worldCenter, size); } }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal Vector3 WorldCenter { get { return worldCenter; } }
        public override Bounds bounds { get { return new Bounds(worldCenter, Vector3.one * radius * 2); } }
        internal override float Distance(Vector3 p) { return Math.Max(0, Vector3.Distance(p, worldCenter) - radius); }
        internal override bool Contains(Vector3 p) { return Vector3.Distance(p, worldCenter) <= radius; }
        internal override float Ray(Vector3 o, Vector3 d)
        {
            Vector3 m = o - worldCenter;
            float b = Vector3.Dot(m, d), c = m.sqrMagnitude - radius * radius, disc = b * b - c;
            if (disc < 0) return -1;
            float t = -b - (float)Math.Sqrt(disc);
            return t < 0 ? -1 : t;
        }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2;
        public override Bounds bounds { get { return new Bounds(worldCenter, new Vector3(radius * 2, height, radius * 2)); } }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        /// <summary>The rigidbody's transform when there is one, else the collider's, as in Unity.</summary>
        public Transform transform
        {
            get { Rigidbody rb = collider.attachedRigidbody; return rb != null ? rb.transform : collider.transform; }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static bool queriesHitTriggers = true;

        internal static IEnumerable<Collider> AllColliders(bool query)
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    Collider col = c as Collider;
                    if (col != null && col.enabled && !(query && col.isTrigger && !queriesHitTriggers)) yield return col;
                }
            }
        }

        static bool InMask(Collider c, int mask) { return (mask & (1 << c.gameObject.layer)) != 0; }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in AllColliders(true))
                if (InMask(c, layerMask) && c.Distance(position) <= radius) found.Add(c);
            return found.ToArray();
        }

        /// <summary>The nearest hit; a collider that holds the ray's origin is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            float best = float.MaxValue;
            foreach (Collider c in AllColliders(true))
            {
                if (!InMask(c, layerMask) || c.Contains(origin)) continue;
                float t = c.Ray(origin, d);
                if (t < 0 || t > maxDistance || t >= best) continue;
                best = t;
                // The normal is always the reversed ray direction, not the surface normal that
                // Unity reports. For example, a ray hitting a box face at a slant gets a slanted
                // normal here.
                hitInfo = new RaycastHit { point = origin + d * t, distance = t, collider = c, normal = -d };
            }
            return hitInfo.collider != null;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(origin, direction, out hitInfo, float.MaxValue, DefaultRaycastLayers);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask);
        }
    }
}
