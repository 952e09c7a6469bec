// Stand-in for UnityEngine.Physics2D and its query types (RaycastHit2D, ContactFilter2D, ColliderDistance2D): settings,
// the layer collision matrix, and ray, overlap and distance queries over the enabled colliders.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;
        // Shapes this close count as touching.
        internal const float Touch = 1e-3f;
        static readonly int[] ignored = new int[32];

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesStartInColliders { get; set; } = true;

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                ignored[layer1] |= 1 << layer2;
                ignored[layer2] |= 1 << layer1;
            }
            else
            {
                ignored[layer1] &= ~(1 << layer2);
                ignored[layer2] &= ~(1 << layer1);
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => (ignored[layer1] & 1 << layer2) != 0;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit2D> hits = RayAll(origin, direction, distance, layerMask, null);
            return hits.Count > 0 ? hits[0] : default;
        }

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
        {
            List<Collider2D> found = Overlap(Shape.Area(pointA, pointB), layerMask, float.NegativeInfinity, float.PositiveInfinity);
            return found.Count > 0 ? found[0] : null;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) =>
            Overlap(Shape.Circle(point, radius), layerMask, float.NegativeInfinity, float.PositiveInfinity).ToArray();

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers,
            float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            List<Collider2D> found = Overlap(Shape.Circle(point, radius), layerMask, minDepth, maxDepth);
            int n = Mathf.Min(found.Count, results.Length);
            found.CopyTo(0, results, 0, n);
            return n;
        }

        // Negative distance: the depth of the overlap.
        public static ColliderDistance2D Distance(Collider2D colliderA, Collider2D colliderB) =>
            new ColliderDistance2D { distance = colliderA.World().Separation(colliderB.World(), out _) };

        static bool Passes(Collider2D c, int layerMask) => (layerMask & 1 << c.gameObject.layer) != 0 && (queriesHitTriggers || !c.isTrigger);

        static List<Collider2D> Overlap(Shape q, int layerMask, float minDepth, float maxDepth)
        {
            var found = new List<Collider2D>();
            foreach (Collider2D c in Collider2D.all)
            {
                if (!Passes(c, layerMask)) continue;
                Shape s = c.World();
                if (s.z >= minDepth && s.z <= maxDepth && q.Touches(s)) found.Add(c);
            }
            return found;
        }

        // Every collider on the ray (but skip) by distance; one that the ray starts in is hit at 0 when queriesStartInColliders.
        internal static List<RaycastHit2D> RayAll(Vector2 origin, Vector2 direction, float distance, int layerMask, Collider2D skip)
        {
            var hits = new List<RaycastHit2D>();
            Vector2 dir = direction.normalized, end = origin + dir * Mathf.Min(distance, 1e6f);
            Vector2 lo = Vector2.Min(origin, end), hi = Vector2.Max(origin, end);
            foreach (Collider2D c in Collider2D.all)
            {
                if (c == skip || !Passes(c, layerMask)) continue;
                Shape s = c.World();
                if (!s.BoundsTouch(lo, hi, 0f)) continue;
                float t;
                Vector2 n;
                if (s.BoundsTouch(origin, origin, 0f) && s.Distance(origin, out _) < 0f)
                {
                    if (!queriesStartInColliders) continue;
                    t = 0f;
                    n = -dir;
                }
                else if (!s.Ray(origin, dir, distance, out t, out n)) continue;
                hits.Add(new RaycastHit2D(c, origin + dir * t, n, t));
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }
    }

    public struct RaycastHit2D
    {
        internal RaycastHit2D(Collider2D c, Vector2 p, Vector2 n, float d)
        {
            collider = c;
            point = p;
            normal = n;
            distance = d;
        }

        public Collider2D collider { get; }
        public Vector2 point { get; }
        public Vector2 normal { get; }
        public float distance { get; }
        // The hit body's transform, or the collider's when it has none.
        public Transform transform => collider == null ? null : (collider.attachedRigidbody?.transform ?? collider.transform);

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public LayerMask layerMask;

        internal bool Passes(Collider2D c) => (useTriggers || !c.isTrigger) && (!useLayerMask || (layerMask.value & 1 << c.gameObject.layer) != 0);
    }

    /// <summary>
    /// Only the distance is filled in here, while Unity's ColliderDistance2D also gives the two
    /// nearest points, the normal, isOverlapped and isValid.
    /// </summary>
    public struct ColliderDistance2D
    {
        public float distance { get; set; }
    }
}
