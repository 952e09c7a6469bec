// The stand-in's 2D geometry: a world shape (closed loops of points, filled from three points on, a point or a segment
// below, rounded by a radius) with the point, ray and shape-against-shape tests that the 2D physics runs.
using System.Collections.Generic;

namespace UnityEngine
{
    internal sealed class Shape
    {
        internal readonly List<Vector2[]> loops = new List<Vector2[]>();
        internal float radius, z;
        internal Vector2 min, max;

        internal static Shape Area(Vector2 a, Vector2 b)
        {
            var s = new Shape();
            s.loops.Add(new[] { a, new Vector2(b.x, a.y), b, new Vector2(a.x, b.y) });
            return s.Finish();
        }

        internal static Shape Circle(Vector2 c, float r)
        {
            var s = new Shape { radius = r };
            s.loops.Add(new[] { c });
            return s.Finish();
        }

        internal Shape Finish()
        {
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector2[] l in loops)
                foreach (Vector2 p in l)
                {
                    min = Vector2.Min(min, p);
                    max = Vector2.Max(max, p);
                }
            min -= new Vector2(radius, radius);
            max += new Vector2(radius, radius);
            return this;
        }

        internal bool BoundsTouch(Vector2 lo, Vector2 hi, float margin) =>
            min.x <= hi.x + margin && lo.x <= max.x + margin && min.y <= hi.y + margin && lo.y <= max.y + margin;

        internal bool Touches(Shape o) => BoundsTouch(o.min, o.max, Physics2D.Touch) && Separation(o, out _) <= Physics2D.Touch;

        // Inside the filled core: even-odd over the loops of three points or more.
        bool InsideCore(Vector2 p)
        {
            bool inside = false;
            foreach (Vector2[] l in loops)
                if (l.Length >= 3)
                    for (int i = 0, j = l.Length - 1; i < l.Length; j = i++)
                        if ((l[i].y > p.y) != (l[j].y > p.y) && p.x < (l[j].x - l[i].x) * (p.y - l[i].y) / (l[j].y - l[i].y) + l[i].x)
                            inside = !inside;
            return inside;
        }

        // Signed distance from p to the shape (negative inside) and the shape's outward normal at the nearest point. From
        // inside, an edge with the core on both sides (loops sharing it) is no surface.
        internal float Distance(Vector2 p, out Vector2 normal)
        {
            float best = float.PositiveInfinity;
            Vector2 near = p, edge = Vector2.zero;
            bool inside = InsideCore(p);
            bool Shared(Vector2 q, Vector2 e)
            {
                Vector2 side = new Vector2(e.y, -e.x).normalized * 1e-3f;
                return InsideCore(q + side) && InsideCore(q - side);
            }
            foreach (Vector2[] l in loops)
                for (int i = 0; i < l.Length; i++)
                {
                    Vector2 a = l[i], e = l[(i + 1) % l.Length] - a;
                    float t = e.sqrMagnitude > 0f ? Mathf.Clamp01(Vector2.Dot(p - a, e) / e.sqrMagnitude) : 0f;
                    Vector2 q = a + e * t;
                    float d = (p - q).sqrMagnitude;
                    if (d < best && !(inside && Shared(q, e)))
                    {
                        best = d;
                        near = q;
                        edge = e;
                    }
                }
            float dist = Mathf.Sqrt(best);
            if (dist > 1e-6f) normal = (inside ? near - p : p - near) / dist;
            else
            {
                normal = new Vector2(edge.y, -edge.x).normalized;
                if (normal == Vector2.zero) normal = Vector2.up;
                else if (InsideCore(p + normal * 1e-3f)) normal = -normal;
            }
            return (inside ? -dist : dist) - radius;
        }

        // Gap between two shapes (negative: the depth of the overlap) and the normal that pushes this one out of the other.
        internal float Separation(Shape o, out Vector2 normal)
        {
            float sep = float.PositiveInfinity;
            normal = Vector2.up;
            foreach (Vector2[] l in loops)
                foreach (Vector2 v in l)
                {
                    float d = o.Distance(v, out Vector2 n) - radius;
                    if (d < sep)
                    {
                        sep = d;
                        normal = n;
                    }
                }
            foreach (Vector2[] l in o.loops)
                foreach (Vector2 v in l)
                {
                    float d = Distance(v, out Vector2 n) - o.radius;
                    if (d < sep)
                    {
                        sep = d;
                        normal = -n;
                    }
                }
            if (sep > 0f && Crosses(o)) sep = 0f;
            return sep;
        }

        // Two edges crossing each other (shapes overlapping with no corner inside the other, like a plus sign).
        bool Crosses(Shape o)
        {
            foreach (Vector2[] l in loops)
                for (int i = 0; i < l.Length; i++)
                {
                    Vector2 a = l[i], b = l[(i + 1) % l.Length];
                    foreach (Vector2[] m in o.loops)
                        for (int j = 0; j < m.Length; j++)
                        {
                            Vector2 c = m[j], d = m[(j + 1) % m.Length];
                            if (Cross(b - a, c - a) * Cross(b - a, d - a) < 0f && Cross(d - c, a - c) * Cross(d - c, b - c) < 0f) return true;
                        }
                }
            return false;
        }

        // Where the ray origin + t * dir (dir of length 1, t up to maxT) first meets the shape, and the surface normal there.
        internal bool Ray(Vector2 origin, Vector2 dir, float maxT, out float t, out Vector2 normal)
        {
            t = float.PositiveInfinity;
            normal = -dir;
            foreach (Vector2[] l in loops)
                for (int i = 0; i < l.Length; i++)
                {
                    Vector2 a = l[i], b = l[(i + 1) % l.Length];
                    if (radius <= 0f)
                    {
                        if (l.Length > 1) SegmentHit(origin, dir, a, b, ref t, ref normal);
                        continue;
                    }
                    CircleHit(origin, dir, a, ref t, ref normal);
                    Vector2 side = new Vector2(b.y - a.y, a.x - b.x).normalized * radius;
                    if (side == Vector2.zero) continue;
                    SegmentHit(origin, dir, a + side, b + side, ref t, ref normal);
                    SegmentHit(origin, dir, a - side, b - side, ref t, ref normal);
                }
            return t <= maxT;
        }

        static void SegmentHit(Vector2 o, Vector2 u, Vector2 a, Vector2 b, ref float best, ref Vector2 normal)
        {
            Vector2 e = b - a;
            float den = Cross(u, e);
            if (Mathf.Abs(den) < 1e-9f) return;
            float t = Cross(a - o, e) / den, s = Cross(a - o, u) / den;
            if (t < 0f || s < 0f || s > 1f || t >= best) return;
            best = t;
            normal = new Vector2(e.y, -e.x).normalized;
            if (Vector2.Dot(normal, u) > 0f) normal = -normal;
        }

        void CircleHit(Vector2 o, Vector2 u, Vector2 c, ref float best, ref Vector2 normal)
        {
            Vector2 m = o - c;
            float b = Vector2.Dot(m, u), disc = b * b - (m.sqrMagnitude - radius * radius);
            if (disc < 0f) return;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f || t >= best) return;
            best = t;
            normal = (o + u * t - c) / radius;
        }

        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;
    }
}
