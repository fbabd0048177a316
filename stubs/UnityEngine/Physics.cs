// Stand-in for Unity's 2D and 3D physics queries: Box/Circle/Polygon/Edge colliders in world space
// through their Transform, Physics2D point, circle and ray queries, and 3D ray casts against box
// colliders and mesh colliders (taken as the unit quad of their object). No simulation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        private int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
        /// <summary>
        /// Only the built-in layer names in this table are known, so a layer name defined in a
        /// project returns -1 here, whereas Unity returns that layer's index.
        /// </summary>
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }
        public static int GetMask(params string[] layerNames) { return layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | (1 << l)); }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        public Bounds bounds
        {
            get
            {
                List<Vector2> pts = WorldOutline().SelectMany(p => p).ToList();
                if (pts.Count == 0) return new Bounds(transform.position, Vector3.zero);
                Bounds b = new Bounds(new Vector3(pts[0].x, pts[0].y, transform.position.z), Vector3.zero);
                foreach (Vector2 p in pts) b.Encapsulate(new Vector3(p.x, p.y, b.center.z));
                return b;
            }
        }

        // World-space closed paths (box, polygon) or open paths (edge).
        internal abstract IEnumerable<Vector2[]> WorldOutline();

        protected Vector2[] ToWorld(IEnumerable<Vector2> local)
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            return local.Select(p => (Vector2)m.MultiplyPoint3x4(p + offset)).ToArray();
        }

        public virtual bool OverlapPoint(Vector2 point)
        {
            bool inside = false;
            foreach (Vector2[] path in WorldOutline())
            {
                for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
                {
                    if ((path[i].y > point.y) != (path[j].y > point.y) &&
                        point.x < (path[j].x - path[i].x) * (point.y - path[i].y) / (path[j].y - path[i].y) + path[i].x) inside = !inside;
                }
            }
            return inside;
        }

        // Nearest distance along the ray at which it enters the collider, or -1.
        internal virtual float Cast(Vector2 origin, Vector2 dir, float maxDistance)
        {
            if (OverlapPoint(origin)) return 0f;
            float best = -1f;
            foreach (Vector2[] path in WorldOutline())
            {
                for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
                {
                    if (!(this is EdgeCollider2D) || i > 0)
                    {
                        float t = SegmentHit(origin, dir, path[j], path[i]);
                        if (t >= 0f && t <= maxDistance && (best < 0f || t < best)) best = t;
                    }
                }
            }
            return best;
        }

        private static float SegmentHit(Vector2 o, Vector2 d, Vector2 a, Vector2 b)
        {
            Vector2 e = b - a;
            float den = d.x * e.y - d.y * e.x;
            if (Mathf.Abs(den) < 1e-9f) return -1f;
            Vector2 ao = a - o;
            float t = (ao.x * e.y - ao.y * e.x) / den;
            float u = (ao.x * d.y - ao.y * d.x) / den;
            return u >= 0f && u <= 1f && t >= 0f ? t : -1f;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public float edgeRadius { get; set; }

        /// <summary>
        /// edgeRadius is not used here: the outline is the sharp-cornered box, whereas Unity rounds
        /// and enlarges the box by that radius, so hits near the corners and edges differ.
        /// </summary>
        internal override IEnumerable<Vector2[]> WorldOutline()
        {
            Vector2 h = size * 0.5f;
            yield return ToWorld(new[] { new Vector2(-h.x, -h.y), new Vector2(-h.x, h.y), new Vector2(h.x, h.y), new Vector2(h.x, -h.y) });
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        private Vector2 Center { get { return transform.TransformPoint(offset); } }
        private float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }

        internal override IEnumerable<Vector2[]> WorldOutline()
        {
            Vector2 c = Center;
            float r = WorldRadius;
            yield return new[] { c + new Vector2(-r, -r), c + new Vector2(-r, r), c + new Vector2(r, r), c + new Vector2(r, -r) };
        }

        public override bool OverlapPoint(Vector2 point) { return (point - Center).sqrMagnitude <= WorldRadius * WorldRadius; }

        internal override float Cast(Vector2 origin, Vector2 dir, float maxDistance)
        {
            if (OverlapPoint(origin)) return 0f;
            Vector2 oc = origin - Center;
            float b = Vector2.Dot(oc, dir), c = oc.sqrMagnitude - WorldRadius * WorldRadius;
            float disc = b * b - c;
            if (disc < 0f) return -1f;
            float t = -b - Mathf.Sqrt(disc);
            return t >= 0f && t <= maxDistance ? t : -1f;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] private List<Vector2[]> paths = new List<Vector2[]> { new[] { new Vector2(-0.5f, -0.5f), new Vector2(-0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, -0.5f) } };

        public int pathCount { get { return paths.Count; } set { while (paths.Count < value) paths.Add(new Vector2[0]); if (paths.Count > value) paths.RemoveRange(value, paths.Count - value); } }
        public Vector2[] points { get { return GetPath(0); } set { SetPath(0, value); } }
        public Vector2[] GetPath(int index) { return (Vector2[])paths[index].Clone(); }
        public void SetPath(int index, Vector2[] pts) { if (index >= paths.Count) pathCount = index + 1; paths[index] = (Vector2[])pts.Clone(); }
        public int GetTotalPointCount() { return paths.Sum(p => p.Length); }

        internal override IEnumerable<Vector2[]> WorldOutline() { return paths.Select(ToWorld).ToArray(); }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
        public float edgeRadius { get; set; }
        public int pointCount { get { return points.Length; } }
        public int edgeCount { get { return Mathf.Max(0, points.Length - 1); } }

        internal override IEnumerable<Vector2[]> WorldOutline() { yield return ToWorld(points); }

        public override bool OverlapPoint(Vector2 point)
        {
            Vector2[] p = WorldOutline().First();
            for (int i = 1; i < p.Length; i++)
            {
                Vector2 e = p[i] - p[i - 1];
                float t = e.sqrMagnitude > 0f ? Mathf.Clamp01(Vector2.Dot(point - p[i - 1], e) / e.sqrMagnitude) : 0f;
                if (Vector2.Distance(point, p[i - 1] + e * t) <= Mathf.Max(edgeRadius, 1e-4f)) return true;
            }
            return false;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Vector2 centroid { get { return point; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesStartInColliders { get; set; } = true;

        // Enabled colliders of active objects in loaded scenes, on the mask's layers.
        private static IEnumerable<Collider2D> Colliders(int layerMask)
        {
            foreach (Component c in Runtime.components.ToArray())
            {
                if (c is Collider2D col && col.isActiveAndEnabled && col.gameObject.scene.isLoaded
                    && (layerMask & (1 << col.gameObject.layer)) != 0 && (queriesHitTriggers || !col.isTrigger)) yield return col;
            }
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) { return OverlapPointAll(point, layerMask).FirstOrDefault(); }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            return Colliders(layerMask).Where(c => c.OverlapPoint(point)).ToArray();
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) { return OverlapCircleAll(point, radius, layerMask).FirstOrDefault(); }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Colliders(layerMask).Where(c => c.OverlapPoint(point) || Near(c, point, radius)).ToArray();
        }

        // The circle touches the collider if a ray from its centre towards the collider enters it within the radius.
        private static bool Near(Collider2D c, Vector2 point, float radius)
        {
            // Unity tests the circle against the collider's exact shape. Here only one ray is
            // cast, from the centre towards the nearest point of the axis-aligned bounds, so a
            // circle touching a rotated or concave shape away from that line can be missed.
            Vector2 d = (Vector2)c.bounds.ClosestPoint(point) - point;
            return d.sqrMagnitude <= radius * radius && (d.sqrMagnitude == 0f || c.Cast(point, d.normalized, radius) >= 0f);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 dir = direction.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders(layerMask))
            {
                float t = dir == Vector2.zero ? (c.OverlapPoint(origin) ? 0f : -1f) : c.Cast(origin, dir, distance);
                if (t < 0f || (t == 0f && !queriesStartInColliders)) continue;
                // normal is the reversed ray direction rather than the surface normal that Unity
                // reports.
                hits.Add(new RaycastHit2D { collider = c, point = origin + dir * t, distance = t, fraction = float.IsInfinity(distance) ? 0f : t / distance, normal = -dir });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static RaycastHit2D GetRayIntersection(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return GetRayIntersectionAll(ray, distance, layerMask).FirstOrDefault();
        }

        // A 3D ray against the 2D colliders, each lying in the plane z of its object.
        public static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            if (ray.direction.z == 0f) return hits.ToArray();
            foreach (Collider2D c in Colliders(layerMask))
            {
                float t = (c.transform.position.z - ray.origin.z) / ray.direction.z;
                Vector3 p = ray.GetPoint(t);
                // As in RaycastAll, normal is the reversed ray direction rather than a surface
                // normal.
                if (t >= 0f && t <= distance && c.OverlapPoint(p)) hits.Add(new RaycastHit2D { collider = c, point = p, distance = t, normal = -(Vector2)ray.direction });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }

    public struct Ray
    {
        private Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; m_Direction = direction.normalized; }

        public Vector3 origin { get; set; }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return origin + m_Direction * distance; }
        public override string ToString() { return "Origin: " + origin + ", Dir: " + m_Direction; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Vector2 textureCoord { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public abstract class Collider : Behaviour
    {
        public bool isTrigger { get; set; }

        // The collider's box in its object's space.
        internal abstract Bounds LocalBox { get; }

        public Bounds bounds
        {
            get
            {
                Bounds lb = LocalBox;
                Matrix4x4 m = transform.localToWorldMatrix;
                Bounds b = new Bounds(m.MultiplyPoint3x4(lb.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 e = lb.extents;
                    b.Encapsulate(m.MultiplyPoint3x4(lb.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                }
                return b;
            }
        }

        // Slab test in the object's space; the hit's distance and point are in world space.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Matrix4x4 w2l = transform.worldToLocalMatrix;
            Vector3 o = w2l.MultiplyPoint3x4(ray.origin), d = w2l.MultiplyVector(ray.direction);
            Bounds lb = LocalBox;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lb.min[i] - 1e-6f || o[i] > lb.max[i] + 1e-6f) return false;
                    continue;
                }
                float t1 = (lb.min[i] - o[i]) / d[i], t2 = (lb.max[i] - o[i]) / d[i];
                tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
                tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
            }
            if (tMax < tMin || tMax < 0f) return false;
            // A ray that starts inside the box hits at distance 0 here, whereas Unity's 3D
            // raycasts do not report a collider that the ray starts inside.
            float t = Mathf.Max(tMin, 0f);
            Vector3 local = o + d * t;
            Vector3 world = transform.TransformPoint(local);
            float dist = Vector3.Distance(ray.origin, world);
            if (dist > maxDistance) return false;
            Vector3 size = lb.size;
            // normal is the reversed ray direction, not the surface normal. textureCoord comes
            // from the local box's x and y extent, not from the mesh's UVs as Unity gives for mesh
            // colliders.
            hitInfo = new RaycastHit
            {
                collider = this, point = world, distance = dist, normal = -ray.direction,
                textureCoord = new Vector2(size.x == 0f ? 0f : (local.x - lb.min.x) / size.x, size.y == 0f ? 0f : (local.y - lb.min.y) / size.y)
            };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBox { get { return new Bounds(center, size); } }
    }

    public class MeshCollider : Collider
    {
        public bool convex { get; set; }
        /// <summary>
        /// No mesh is read: every mesh collider behaves as a flat 1 by 1 quad centred on its
        /// object, whereas Unity collides against the assigned mesh.
        /// </summary>
        internal override Bounds LocalBox { get { return new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f)); } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        public static bool queriesHitTriggers { get; set; } = true;

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Component c in Runtime.components.ToArray())
            {
                if (c is Collider col && col.isActiveAndEnabled && col.gameObject.scene.isLoaded && (layerMask & (1 << col.gameObject.layer)) != 0
                    && (queriesHitTriggers || !col.isTrigger) && col.Raycast(ray, out RaycastHit hit, maxDistance)) hits.Add(hit);
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(ray, maxDistance, layerMask).Length > 0;
        }
    }
}
