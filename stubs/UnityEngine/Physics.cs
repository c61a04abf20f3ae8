// Plain stand-in of the Unity engine (UnityEngine): 2D colliders and the queries the scripts make
// (Raycast, RaycastAll sorted by distance, OverlapBoxAll) over the enabled colliders of active objects,
// by layer bit, in world space. No dynamics, no contacts, no triggers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        internal Vector2 Centre => transform.TransformPoint(offset);
        internal float Angle => transform.eulerAngles.z * Mathf.Deg2Rad;
        /// <summary>Distance along the unit ray to the first crossing of this shape, with the outward normal there.</summary>
        internal abstract bool Cast(Vector2 o, Vector2 d, out float dist, out Vector2 normal);
        internal abstract bool Contains(Vector2 p);
        internal abstract (Vector2 min, Vector2 max) Bounds();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        Vector2 Half { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); } }
        static Vector2 Rot(Vector2 v, float a) => new Vector2(v.x * Mathf.Cos(a) - v.y * Mathf.Sin(a), v.x * Mathf.Sin(a) + v.y * Mathf.Cos(a));

        internal override bool Contains(Vector2 p)
        {
            Vector2 l = Rot(p - Centre, -Angle), h = Half;
            return Math.Abs(l.x) <= h.x && Math.Abs(l.y) <= h.y;
        }
        internal override bool Cast(Vector2 o, Vector2 d, out float dist, out Vector2 normal)
        {
            float a = Angle;
            Vector2 lo = Rot(o - Centre, -a), ld = Rot(d, -a), h = Half;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            Vector2 n = Vector2.zero;
            for (int axis = 0; axis < 2; axis++)
            {
                float p = axis == 0 ? lo.x : lo.y, v = axis == 0 ? ld.x : ld.y, e = axis == 0 ? h.x : h.y;
                if (Math.Abs(v) < 1e-9f) { if (Math.Abs(p) > e) { dist = 0; normal = n; return false; } continue; }
                float t1 = (-e - p) / v, t2 = (e - p) / v;
                float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
                if (near > tmin)
                {
                    tmin = near;
                    float s = -Math.Sign(v);
                    n = axis == 0 ? new Vector2(s, 0) : new Vector2(0, s);
                }
                tmax = Math.Min(tmax, far);
            }
            dist = tmin;
            normal = a == 0 ? n : Snap(Rot(n, a));
            return tmin <= tmax && tmin >= 0;
        }
        internal static Vector2 Snap(Vector2 v) => new Vector2(Math.Abs(v.x) < 1e-5f ? 0 : v.x, Math.Abs(v.y) < 1e-5f ? 0 : v.y).normalized;
        internal override (Vector2, Vector2) Bounds()
        {
            Vector2 c = Centre, h = Half;
            var pts = new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) }.Select(p => c + Rot(p, Angle)).ToArray();
            return (new Vector2(pts.Min(p => p.x), pts.Min(p => p.y)), new Vector2(pts.Max(p => p.x), pts.Max(p => p.y)));
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        float R { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override bool Contains(Vector2 p) => (p - Centre).magnitude <= R;
        internal override bool Cast(Vector2 o, Vector2 d, out float dist, out Vector2 normal)
        {
            Vector2 m = o - Centre;
            float b = Vector2.Dot(m, d), c = Vector2.Dot(m, m) - R * R, disc = b * b - c;
            dist = disc < 0 ? 0 : -b - Mathf.Sqrt(disc);
            normal = (o + d * dist - Centre).normalized;
            return disc >= 0 && dist >= 0;
        }
        internal override (Vector2, Vector2) Bounds() => (Centre - Vector2.one * R, Centre + Vector2.one * R);
    }

    public class PolygonCollider2D : Collider2D
    {
        [NonSerialized] List<Vector2[]> paths = new List<Vector2[]>();
        public void SetPath(int index, Vector2[] points)
        {
            while (paths.Count <= index) paths.Add(new Vector2[0]);
            paths[index] = points.ToArray();
        }
        IEnumerable<(Vector2, Vector2)> Edges() => paths.SelectMany(p => p.Select((v, i) =>
            ((Vector2)transform.TransformPoint(v + offset), (Vector2)transform.TransformPoint(p[(i + 1) % p.Length] + offset))));
        internal override bool Contains(Vector2 p)
        {
            bool inside = false;
            foreach (var (a, b) in Edges())
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            return inside;
        }
        internal override bool Cast(Vector2 o, Vector2 d, out float dist, out Vector2 normal)
        {
            dist = float.PositiveInfinity; normal = Vector2.zero;
            foreach (var (a, b) in Edges())
            {
                Vector2 e = b - a;
                float den = d.x * e.y - d.y * e.x;
                if (Math.Abs(den) < 1e-9f) continue;
                Vector2 w = a - o;
                float t = (w.x * e.y - w.y * e.x) / den, u = (w.x * d.y - w.y * d.x) / den;
                if (t < 0 || u < 0 || u > 1 || t >= dist) continue;
                dist = t;
                Vector2 n = new Vector2(e.y, -e.x).normalized;
                normal = BoxCollider2D.Snap(Vector2.Dot(n, d) > 0 ? -n : n);
            }
            return !float.IsInfinity(dist);
        }
        internal override (Vector2, Vector2) Bounds()
        {
            var pts = Edges().Select(e => e.Item1).DefaultIfEmpty(Centre).ToList();
            return (new Vector2(pts.Min(p => p.x), pts.Min(p => p.y)), new Vector2(pts.Max(p => p.x), pts.Max(p => p.y)));
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public struct ContactPoint2D { public Vector2 point; }
    public class Collision2D { public Collider2D collider; public ContactPoint2D[] contacts = new ContactPoint2D[0]; }
    public struct ContactFilter2D { }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        static IEnumerable<Collider2D> Colliders(int mask) =>
            Player.Components<Collider2D>().Where(c => c.enabled && (mask & 1 << c.gameObject.layer) != 0);

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 d = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders(layerMask).ToList())
            {
                if (c.Contains(origin))
                {
                    hits.Add(new RaycastHit2D { collider = c, point = origin, normal = -d, distance = 0 });
                    continue;
                }
                if (c.Cast(origin, d, out float t, out Vector2 n) && t <= distance)
                    hits.Add(new RaycastHit2D { collider = c, point = origin + d * t, normal = n, distance = t });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();

        /// <summary>
        /// The angle argument is ignored here and the box stays axis aligned, unlike Unity, which
        /// rotates the query box by it. Circles are tested exactly by clamping their centre into
        /// the box, but every other shape is tested by its axis-aligned bounds, so a rotated box or
        /// a polygon can be reported where Unity's exact shape test finds no overlap.
        /// </summary>
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
        {
            Vector2 min = point - size / 2, max = point + size / 2;
            return Colliders(layerMask).Where(c =>
            {
                if (c is CircleCollider2D circle)
                {
                    Vector2 ctr = circle.Centre;
                    var nearest = new Vector2(Mathf.Clamp(ctr.x, min.x, max.x), Mathf.Clamp(ctr.y, min.y, max.y));
                    return circle.Contains(nearest);
                }
                var (bmin, bmax) = c.Bounds();
                return bmin.x < max.x && bmax.x > min.x && bmin.y < max.y && bmax.y > min.y;
            }).ToArray();
        }
    }
}
