// Stand-in for the Unity engine's Physics (UnityEngine): no simulation; queries test rays and spheres against the live colliders' shapes (spheres as spheres, the rest as their bounds), skipping a collider the query starts inside.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// All Raycast and SphereCast overloads go through Cast, which keeps colliders passing Listens
    /// whose Entry distance lies in (0, maxDistance]. SphereCast returns the nearest of them, and
    /// the NonAlloc forms copy hits in scan order up to the array length.
    /// </summary>
    public static class Physics
    {
        /// <summary>
        /// Gravity is fixed and read-only here, while Unity's Physics.gravity can be set.
        /// </summary>
        public static Vector3 gravity => new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Raycast(origin, direction, out _, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(origin, direction, out hitInfo, float.PositiveInfinity, ~0);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, ~0);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return SphereCast(origin, 0f, direction, out hitInfo, maxDistance, layerMask);
        }

        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance, int layerMask)
        {
            return SphereCastNonAlloc(origin, 0f, direction, results, maxDistance, layerMask);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var hits = Cast(origin, radius, direction, maxDistance, layerMask);
            hitInfo = default;
            foreach (var hit in hits)
            {
                if (hitInfo.collider == null || hit.distance < hitInfo.distance)
                {
                    hitInfo = hit;
                }
            }
            return hitInfo.collider != null;
        }

        public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results, float maxDistance, int layerMask)
        {
            var hits = Cast(origin, radius, direction, maxDistance, layerMask);
            var count = Mathf.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, count);
            return count;
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask)
        {
            var count = 0;
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                if (count < results.Length && Listens(collider, layerMask) && Entry(collider, position, Vector3.zero, radius) == 0f)
                {
                    results[count++] = collider;
                }
            }
            return count;
        }

        private static List<RaycastHit> Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            var dir = direction.normalized;
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                var distance = Listens(collider, layerMask) ? Entry(collider, origin, dir, radius) : -1f;
                if (distance > 0f && distance <= maxDistance)
                {
                    // normal is always the reversed ray, and point is where the ray or sphere
                    // center has travelled, not the surface normal and contact point Unity
                    // reports.
                    hits.Add(new RaycastHit { collider = collider, distance = distance, point = origin + dir * distance, normal = -dir });
                }
            }
            return hits;
        }

        private static bool Listens(Collider collider, int layerMask)
        {
            // Triggers never count here, whereas Unity's queries hit triggers by default.
            return collider.enabled && !collider.isTrigger && (layerMask & (1 << collider.gameObject.layer)) != 0;
        }

        /// <summary>
        /// The distance along the ray where the shape, grown by the radius, is entered: 0 when the
        /// origin is inside, -1 when the ray misses.
        /// </summary>
        private static float Entry(Collider collider, Vector3 origin, Vector3 dir, float radius)
        {
            var bounds = collider.bounds;
            if (collider is SphereCollider sphere)
            {
                var offset = origin - bounds.center;
                var r = sphere.radius + radius;
                var c = offset.sqrMagnitude - r * r;
                if (c <= 0f)
                {
                    return 0f;
                }
                var b = Vector3.Dot(offset, dir);
                var d = b * b - c;
                return b >= 0f || d < 0f ? -1f : -b - Mathf.Sqrt(d);
            }
            var min = bounds.min - Vector3.one * radius;
            var max = bounds.max + Vector3.one * radius;
            var near = 0f;
            var far = float.PositiveInfinity;
            for (var axis = 0; axis < 3; axis++)
            {
                if (Mathf.Abs(At(dir, axis)) < 1e-6f)
                {
                    if (At(origin, axis) < At(min, axis) || At(origin, axis) > At(max, axis))
                    {
                        return -1f;
                    }
                    continue;
                }
                var t1 = (At(min, axis) - At(origin, axis)) / At(dir, axis);
                var t2 = (At(max, axis) - At(origin, axis)) / At(dir, axis);
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            return near <= far ? near : -1f;
        }

        private static float At(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }
    }
}
