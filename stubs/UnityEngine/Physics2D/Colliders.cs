// Stand-in for Unity's 2D colliders (Collider2D, BoxCollider2D, CircleCollider2D, CapsuleCollider2D, PolygonCollider2D):
// world shapes from the transform (position, rotation, scale), registered while enabled, overlap and ray queries.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> all = new List<Collider2D>();
        Vector2 offsetValue;
        Shape shape;
        Vector3 shapePos, shapeScale;
        Quaternion shapeRot;

        public bool isTrigger { get; set; }
        public Vector2 offset { get => offsetValue; set { offsetValue = value; Changed(); } }

        // The Rigidbody2D on this object or the nearest parent.
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var rb = (Rigidbody2D)t.gameObject.GetComponent(typeof(Rigidbody2D));
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                Shape s = World();
                if (s.loops.Count == 0) return new Bounds(transform.position, Vector3.zero);
                return new Bounds(new Vector3((s.min.x + s.max.x) / 2f, (s.min.y + s.max.y) / 2f, s.z), s.max - s.min);
            }
        }

        // The colliders overlapping this one that pass the filter (not this body's own), into results; their count.
        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
        {
            if (!live) return 0;
            Rigidbody2D body = attachedRigidbody;
            int n = 0;
            foreach (Collider2D c in all)
                if (n < results.Length && c != this && contactFilter.Passes(c) && (body == null || c.attachedRigidbody != body) && World().Touches(c.World()))
                    results[n++] = c;
            return n;
        }

        // A ray from this collider's position that ignores this collider: the hits by distance into results; their count.
        public int Raycast(Vector2 direction, RaycastHit2D[] results, float distance = Mathf.Infinity, int layerMask = Physics2D.AllLayers)
        {
            List<RaycastHit2D> hits = Physics2D.RayAll(transform.position, direction, distance, layerMask, this);
            int n = Mathf.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        void OnEnable()
        {
            all.Add(this);
            Simulation.Hook();
        }

        void OnDisable()
        {
            all.Remove(this);
            Simulation.Drop(this);
        }

        private protected void Changed() => shape = null;

        // The world shape, rebuilt when the transform or the collider's own values changed.
        internal Shape World()
        {
            Transform t = transform;
            Vector3 p = t.position, s = t.lossyScale;
            Quaternion r = t.rotation;
            if (shape != null && p.Equals(shapePos) && s.Equals(shapeScale) && r.Equals(shapeRot)) return shape;
            shapePos = p;
            shapeScale = s;
            shapeRot = r;
            shape = new Shape { z = p.z };
            Build(shape, Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)));
            return shape.Finish();
        }

        // Adds the loops in world space; scale is the largest scale, for radii.
        internal abstract void Build(Shape s, float scale);

        private protected Vector2 Point(float x, float y) => transform.TransformPoint(new Vector3(x + offsetValue.x, y + offsetValue.y, 0f));
    }

    public class BoxCollider2D : Collider2D
    {
        Vector2 sizeValue = Vector2.one;

        public Vector2 size { get => sizeValue; set { sizeValue = value; Changed(); } }

        internal override void Build(Shape s, float scale)
        {
            float x = sizeValue.x / 2f, y = sizeValue.y / 2f;
            s.loops.Add(new[] { Point(-x, -y), Point(x, -y), Point(x, y), Point(-x, y) });
        }
    }

    public class CircleCollider2D : Collider2D
    {
        float radiusValue = 0.5f;

        public float radius { get => radiusValue; set { radiusValue = value; Changed(); } }

        internal override void Build(Shape s, float scale)
        {
            s.radius = radiusValue * scale;
            s.loops.Add(new[] { Point(0f, 0f) });
        }
    }

    // Rounded along its longer side.
    public class CapsuleCollider2D : Collider2D
    {
        Vector2 sizeValue = new Vector2(0.5f, 1f);

        public Vector2 size { get => sizeValue; set { sizeValue = value; Changed(); } }

        internal override void Build(Shape s, float scale)
        {
            float r = Mathf.Min(sizeValue.x, sizeValue.y) / 2f, half = Mathf.Max(sizeValue.x, sizeValue.y) / 2f - r;
            s.radius = r * scale;
            s.loops.Add(sizeValue.y >= sizeValue.x ? new[] { Point(0f, -half), Point(0f, half) } : new[] { Point(-half, 0f), Point(half, 0f) });
        }
    }

    // Paths are filled polygons (even-odd, so an inner path is a hole); a new one has none.
    public class PolygonCollider2D : Collider2D
    {
        List<Vector2[]> paths = new List<Vector2[]>();

        public int pathCount
        {
            get => paths.Count;
            set
            {
                while (paths.Count > value) paths.RemoveAt(paths.Count - 1);
                while (paths.Count < value) paths.Add(new Vector2[0]);
                Changed();
            }
        }

        public void SetPath(int index, Vector2[] points)
        {
            paths[index] = (Vector2[])points.Clone();
            Changed();
        }

        public void SetPath(int index, List<Vector2> points) => SetPath(index, points.ToArray());

        internal override void Build(Shape s, float scale)
        {
            foreach (Vector2[] path in paths)
                if (path.Length > 0) s.loops.Add(System.Array.ConvertAll(path, p => Point(p.x, p.y)));
        }
    }
}
