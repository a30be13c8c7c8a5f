// Stand-in for Unity's Physics (UnityEngine): ray, line, sphere-cast and overlap queries tested against the
// world bounds of the live colliders, filtered by layer mask; and the gravity that rigidbodies fall with.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        internal const int AllLayers = -1;
        internal const int DefaultRaycastLayers = ~(1 << 2);   // all but "Ignore Raycast"
        internal static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);

        static Vector3 s_Gravity = DefaultGravity;

        public static Vector3 gravity
        {
            get { return s_Gravity; }
            set { s_Gravity = value; }
        }

        // ---- Raycast / Linecast ----

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Cast(origin, direction, 0f, maxDistance, layerMask, out hit);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, 0f, maxDistance, layerMask, out hitInfo);
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, out hit);
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Linecast(start, end, out hit, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            Vector3 d = end - start;
            return Cast(start, d, 0f, d.magnitude, layerMask, out hitInfo);
        }

        // ---- Sphere casts ----

        /// <summary>Sweeps a sphere; colliders the sphere already overlaps at the start are not reported.</summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, radius, maxDistance, layerMask, out hitInfo);
        }

        /// <summary>Every collider the swept sphere touches. One it overlaps at the start has point zero
        /// and the normal opposite to the sweep.</summary>
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero)
                return hits.ToArray();
            foreach (Collider c in LiveColliders())
            {
                if (!InMask(c, layerMask))
                    continue;
                Bounds b = c.bounds;
                if (b.SqrDistance(origin) <= radius * radius)
                {
                    hits.Add(new RaycastHit(c, Vector3.zero, -dir));
                    continue;
                }
                float distance;
                Vector3 normal;
                if (RayBox(b, origin, dir, maxDistance, radius, out distance, out normal))
                    hits.Add(new RaycastHit(c, origin + dir * distance - normal * radius, normal));
            }
            return hits.ToArray();
        }

        // ---- Overlaps ----

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in LiveColliders())
                if (InMask(c, layerMask) && c.bounds.SqrDistance(position) <= radius * radius)
                    found.Add(c);
            return found.ToArray();
        }

        // ---- Shared work ----

        /// <summary>The colliders that take part in physics now: enabled, on live objects active in a scene.</summary>
        internal static List<Collider> LiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in PlayerLoop.LiveGameObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component comp in go.m_Components)
                {
                    Collider c = comp as Collider;
                    if (c != null && c.IsLive)
                        list.Add(c);
                }
            }
            return list;
        }

        static bool InMask(Collider c, int layerMask)
        {
            return (layerMask & (1 << c.gameObject.layer)) != 0;
        }

        /// <summary>Nearest hit of a ray (radius 0) or swept sphere. Colliders holding the start are skipped.</summary>
        static bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero)
                return false;
            bool found = false;
            float best = float.PositiveInfinity;
            foreach (Collider c in LiveColliders())
            {
                if (!InMask(c, layerMask))
                    continue;
                Bounds b = c.bounds;
                if (radius > 0f && b.SqrDistance(origin) <= radius * radius)
                    continue;
                float distance;
                Vector3 normal;
                if (RayBox(b, origin, dir, maxDistance, radius, out distance, out normal) && distance < best)
                {
                    best = distance;
                    hitInfo = new RaycastHit(c, origin + dir * distance - normal * radius, normal);
                    found = true;
                }
            }
            return found;
        }

        /// <summary>Ray against a box grown by `inflate` on each side (slab test). Returns false when the ray
        /// starts inside the box, misses it, or meets it beyond maxDistance; else the entry distance and face normal.</summary>
        internal static bool RayBox(Bounds box, Vector3 origin, Vector3 direction, float maxDistance, float inflate, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 dir = direction.normalized;
            Vector3 min = box.min - Vector3.one * inflate;
            Vector3 max = box.max + Vector3.one * inflate;
            float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
            int enterAxis = -1;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = origin[axis], d = dir[axis];
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < min[axis] || o > max[axis])
                        return false;
                    continue;
                }
                float t1 = (min[axis] - o) / d, t2 = (max[axis] - o) / d;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tEnter) { tEnter = t1; enterAxis = axis; }
                if (t2 < tExit) tExit = t2;
            }
            if (enterAxis < 0 || tEnter > tExit || tEnter < 0f || tEnter > maxDistance)
                return false;
            distance = tEnter;
            Vector3 n = Vector3.zero;
            n[enterAxis] = dir[enterAxis] > 0f ? -1f : 1f;
            normal = n;
            return true;
        }
    }
}
