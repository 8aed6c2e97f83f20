// Stand-in for Unity's physics: Box and Capsule colliders in world space with layers, the
// queries that src makes (RaycastAll, OverlapSphere, Collider.Raycast), and the NavMesh, whose
// ground is the plane y = 0 with no holes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }

        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    /// <summary>
    /// A collider in its transform's world space. A ray that starts inside a collider does not hit
    /// it, as in Unity.
    /// </summary>
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>Casts a ray against this collider only, whatever its layer.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            if (!enabled || !gameObject.activeInHierarchy) return false;
            if (!Intersect(ray, out float distance, out Vector3 normal) || distance > maxDistance) return false;
            hitInfo = new RaycastHit { collider = this, point = ray.GetPoint(distance), normal = normal, distance = distance };
            return true;
        }

        /// <summary>The distance along the (normalized) ray to the surface, entering from outside.</summary>
        internal abstract bool Intersect(Ray ray, out float distance, out Vector3 normal);

        /// <summary>The point of the collider nearest to a world point (the point itself when inside).</summary>
        internal abstract Vector3 ClosestPoint(Vector3 point);

        internal static float MaxAbs(float a, float b) { return Mathf.Max(Mathf.Abs(a), Mathf.Abs(b)); }

        /// <summary>The first t >= 0 at which origin + t * direction meets the sphere, from outside.</summary>
        internal static bool IntersectSphere(Ray ray, Vector3 center, float radius, out float distance)
        {
            distance = 0f;
            var offset = ray.origin - center;
            float c = offset.sqrMagnitude - radius * radius;
            if (c <= 0f) return false;
            float b = Vector3.Dot(offset, ray.direction);
            float discriminant = b * b - c;
            if (b > 0f || discriminant < 0f) return false;
            distance = -b - Mathf.Sqrt(discriminant);
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        // The ray goes into the box's local space, where the box is axis-aligned; a TRS transform
        // keeps the ray parameter, so the local t is the world distance.
        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            var origin = transform.InverseTransformPoint(ray.origin) - center;
            var direction = transform.InverseTransformPoint(ray.origin + ray.direction) - transform.InverseTransformPoint(ray.origin);
            Vector3 half = size * 0.5f;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int nearAxis = -1;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Mathf.Abs(direction[axis]) < 1e-8f)
                {
                    if (Mathf.Abs(origin[axis]) > half[axis]) return false;
                    continue;
                }
                float t1 = (-half[axis] - origin[axis]) / direction[axis];
                float t2 = (half[axis] - origin[axis]) / direction[axis];
                if (t1 > t2) { float swap = t1; t1 = t2; t2 = swap; }
                if (t1 > near) { near = t1; nearAxis = axis; }
                far = Mathf.Min(far, t2);
            }
            if (nearAxis < 0 || near > far || near < 0f) return false;
            var local = Vector3.zero;
            local[nearAxis] = direction[nearAxis] > 0f ? -1f : 1f;
            var scale = transform.lossyScale;
            var scaled = new Vector3(local.x / NonZero(scale.x), local.y / NonZero(scale.y), local.z / NonZero(scale.z));
            normal = (transform.rotation * scaled).normalized;
            distance = near;
            return true;
        }

        internal override Vector3 ClosestPoint(Vector3 point)
        {
            var local = transform.InverseTransformPoint(point) - center;
            Vector3 half = size * 0.5f;
            var clamped = new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), Mathf.Clamp(local.z, -half.z, half.z));
            return transform.TransformPoint(center + clamped);
        }

        private static float NonZero(float f) { return f == 0f ? 1f : f; }
    }

    /// <summary>A capsule along the transform's Y axis.</summary>
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        private float WorldRadius
        {
            get { var s = transform.lossyScale; return radius * MaxAbs(s.x, s.z); }
        }

        // The ends of the segment whose points at WorldRadius make the capsule.
        private void Segment(out Vector3 bottom, out Vector3 top)
        {
            var middle = transform.TransformPoint(center);
            float half = Mathf.Max(0f, height * Mathf.Abs(transform.lossyScale.y) * 0.5f - WorldRadius);
            var axis = transform.rotation * Vector3.up;
            bottom = middle - axis * half;
            top = middle + axis * half;
        }

        private static Vector3 NearestOnSegment(Vector3 a, Vector3 b, Vector3 point)
        {
            var ab = b - a;
            float lengthSquared = ab.sqrMagnitude;
            if (lengthSquared < 1e-12f) return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(point - a, ab) / lengthSquared);
        }

        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Segment(out var bottom, out var top);
            float r = WorldRadius;
            if ((ray.origin - NearestOnSegment(bottom, top, ray.origin)).sqrMagnitude <= r * r) return false;

            float best = float.PositiveInfinity;
            // The side: the ray against the infinite cylinder, kept where it lies between the ends.
            var axis = top - bottom;
            float length = axis.magnitude;
            if (length > 1e-6f)
            {
                axis /= length;
                var offset = ray.origin - bottom;
                var d = ray.direction - axis * Vector3.Dot(ray.direction, axis);
                var o = offset - axis * Vector3.Dot(offset, axis);
                float a = d.sqrMagnitude, b = Vector3.Dot(o, d), c = o.sqrMagnitude - r * r;
                float discriminant = b * b - a * c;
                if (a > 1e-12f && discriminant >= 0f)
                {
                    float t = (-b - Mathf.Sqrt(discriminant)) / a;
                    float along = Vector3.Dot(ray.GetPoint(t) - bottom, axis);
                    if (t >= 0f && along >= 0f && along <= length) best = t;
                }
            }
            // The caps.
            if (IntersectSphere(ray, bottom, r, out float tb) && tb < best) best = tb;
            if (IntersectSphere(ray, top, r, out float tt) && tt < best) best = tt;
            if (float.IsPositiveInfinity(best)) return false;

            distance = best;
            var hit = ray.GetPoint(best);
            normal = (hit - NearestOnSegment(bottom, top, hit)).normalized;
            return true;
        }

        internal override Vector3 ClosestPoint(Vector3 point)
        {
            Segment(out var bottom, out var top);
            var nearest = NearestOnSegment(bottom, top, point);
            var offset = point - nearest;
            return offset.magnitude <= WorldRadius ? point : nearest + offset.normalized * WorldRadius;
        }
    }

    /// <summary>
    /// Queries over the enabled colliders of live, active scene objects (prefabs are not in the
    /// scene). Triggers are hit, as with Unity's default settings.
    /// </summary>
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        private static IEnumerable<Collider> Colliders(int layerMask)
        {
            return Engine.LiveObjects()
                .Where(go => go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
                .SelectMany(go => go.GetComponents<Collider>())
                .Where(c => c.enabled);
        }

        /// <summary>Every collider on the ray, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            if (direction.sqrMagnitude < 1e-12f) return new RaycastHit[0];
            var ray = new Ray(origin, direction);
            var hits = new List<RaycastHit>();
            foreach (var collider in Colliders(layerMask).ToList())
                if (collider.Raycast(ray, out var hit, maxDistance)) hits.Add(hit);
            return hits.OrderBy(h => h.distance).ToArray();
        }

        /// <summary>Every collider that touches or is inside the sphere.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            return Colliders(layerMask).Where(c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public float distance { get; set; }
        public bool hit { get; set; }
    }

    public enum NavMeshPathStatus { PathComplete, PathInvalid = 2 }

    public class NavMeshPath
    {
        private Vector3[] points = new Vector3[0];

        public Vector3[] corners { get { return (Vector3[])points.Clone(); } }

        public NavMeshPathStatus status { get; private set; } = NavMeshPathStatus.PathInvalid;

        internal void Set(Vector3[] newCorners, NavMeshPathStatus newStatus)
        {
            points = newCorners;
            status = newStatus;
        }
    }

    /// <summary>The walkable ground is the whole plane y = 0, with no holes and no obstacles.</summary>
    public static class NavMesh
    {
        public const int AllAreas = -1;

        private static Vector3 OnGround(Vector3 p) { return new Vector3(p.x, 0f, p.z); }

        /// <summary>The point of the ground under or over the source, if it is within maxDistance.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            float distance = Mathf.Abs(sourcePosition.y);
            if (distance > maxDistance)
            {
                hit = new NavMeshHit { position = Vector3.one * Mathf.Infinity, distance = Mathf.Infinity };
                return false;
            }
            hit = new NavMeshHit { position = OnGround(sourcePosition), distance = distance, hit = true };
            return true;
        }

        /// <summary>The straight line from the source to the target, both put on the ground.</summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.Set(new[] { OnGround(sourcePosition), OnGround(targetPosition) }, NavMeshPathStatus.PathComplete);
            return true;
        }
    }
}
