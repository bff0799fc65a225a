// Stand-in for Unity's 2D physics (UnityEngine: Collider2D and its shapes, Rigidbody2D, Physics2D,
// RaycastHit2D, LayerMask). Casts and triggers are plain geometry on the enabled colliders of live,
// active objects: world shape = transform.position + lossy scale * offset, sizes * |lossy scale|,
// rotation ignored. Rigidbody2D only keeps its values; nothing is simulated.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        /// <summary>The world shape, for the casts and triggers below.</summary>
        internal virtual Physics2D.Shape GetShape() => default;

        internal Vector2 WorldPoint(Vector2 local, Vector3 scale)
        {
            Vector3 p = transform.position;
            return new Vector2(p.x + scale.x * (offset.x + local.x), p.y + scale.y * (offset.y + local.y));
        }

        /// <summary>The Rigidbody2D on this object or its nearest parent that has one (Unity's attachedRigidbody).</summary>
        internal Rigidbody2D AttachedBody()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                var body = t.GetComponent<Rigidbody2D>();
                if (body != null) return body;
            }
            return null;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        /// <summary>Unity 4's name for <see cref="Collider2D.offset"/>.</summary>
        public Vector2 center { get { return offset; } set { offset = value; } }

        internal override Physics2D.Shape GetShape()
        {
            Vector3 s = transform.lossyScale;
            Vector2 c = WorldPoint(Vector2.zero, s);
            var half = new Vector2(Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f);
            return new Physics2D.Shape { kind = Physics2D.ShapeKind.Box, min = c - half, max = c + half };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Physics2D.Shape GetShape()
        {
            Vector3 s = transform.lossyScale;
            Vector2 c = WorldPoint(Vector2.zero, s);
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return new Physics2D.Shape
            {
                kind = Physics2D.ShapeKind.Circle, center = c, radius = r,
                min = c - new Vector2(r, r), max = c + new Vector2(r, r),
            };
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        internal override Physics2D.Shape GetShape()
        {
            Vector3 s = transform.lossyScale;
            var world = (points ?? Array.Empty<Vector2>()).Select(p => WorldPoint(p, s)).ToArray();
            if (world.Length == 0) return default;
            var min = new Vector2(world.Min(p => p.x), world.Min(p => p.y));
            var max = new Vector2(world.Max(p => p.x), world.Max(p => p.y));
            return new Physics2D.Shape { kind = Physics2D.ShapeKind.Edge, points = world, min = min, max = max };
        }
    }

    /// <summary>Keeps the values the game sets; moves nothing.</summary>
    public class Rigidbody2D : Component
    {
        private bool m_sleeping;

        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public float drag { get; set; }
        /// <summary>Unity 4's freeze of rotation.</summary>
        public bool fixedAngle { get; set; }

        public bool IsSleeping() => m_sleeping;
        public void Sleep() { m_sleeping = true; }
        public void WakeUp() { m_sleeping = false; }
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; internal set; }
        public float fraction { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct LayerMask
    {
        private static readonly Dictionary<string, int> s_layers = new Dictionary<string, int>
        {
            ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5,
            // The game's own layers, as in src/Layer.cs.
            ["Ground"] = 8, ["Ladders"] = 9, ["LadderTops"] = 10, ["LadderSpines"] = 11, ["LadderBottoms"] = 12,
            ["Environment"] = 13, ["Player"] = 14, ["Enemy"] = 15, ["Platform"] = 16, ["Bullet"] = 17,
            ["Character"] = 18, ["Item"] = 19, ["Camera"] = 20, ["LiquidCollider"] = 21, ["WaterTop"] = 22,
            ["Trigger"] = 23, ["EnemyBullet"] = 24, ["Board"] = 25, ["Treasure"] = 26,
        };

        /// <summary>The layer's number, or -1 for a name the project does not have.</summary>
        public static int NameToLayer(string layerName) =>
            layerName != null && s_layers.TryGetValue(layerName, out int layer) ? layer : -1;
    }

    public static class Physics2D
    {
        /// <summary>Every layer but Ignore Raycast (2).</summary>
        public const int DefaultRaycastLayers = ~(1 << 2);

        internal enum ShapeKind { None, Box, Circle, Edge }

        internal struct Shape
        {
            public ShapeKind kind;
            public Vector2 min, max;   // bounds
            public Vector2 center;     // circle
            public float radius;       // circle
            public Vector2[] points;   // edge, world space
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end) => Linecast(start, end, DefaultRaycastLayers);

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask) =>
            Cast(start, end, 0f, layerMask).FirstOrDefault();

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask) =>
            CircleCastAll(origin, radius, direction, distance, layerMask).FirstOrDefault();

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            // An infinite distance is cut to 1e6 units here, so shapes beyond that are missed,
            // which Unity's infinite cast would still reach.
            float d = float.IsInfinity(distance) ? 1e6f : distance;
            return Cast(origin, origin + dir * d, radius, layerMask);
        }

        /// <summary>Hits of a circle of radius r swept from a to b (shapes inflated by r), nearest first.</summary>
        private static RaycastHit2D[] Cast(Vector2 a, Vector2 b, float r, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            foreach (var c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t = SegmentHit(c.GetShape(), a, b, r);
                if (t < 0f) continue;
                hits.Add(new RaycastHit2D { collider = c, fraction = t, point = a + (b - a) * t });
            }
            return hits.OrderBy(h => h.fraction).ToArray();
        }

        private static List<Collider2D> LiveColliders()
        {
            var list = new List<Collider2D>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
                if (c != null && c.enabled && c.gameObject.activeInHierarchy) list.Add(c);
            return list;
        }

        // ---- triggers ----

        private sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) x, (Collider2D, Collider2D) y) =>
                (ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2)) ||
                (ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1));
            public int GetHashCode((Collider2D, Collider2D) p) =>
                RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
        }

        private static HashSet<(Collider2D, Collider2D)> s_pairs = new HashSet<(Collider2D, Collider2D)>(new PairComparer());

        /// <summary>
        /// Called once a frame by Engine.Step: sends OnTriggerEnter2D/Stay2D/Exit2D(other) for each
        /// overlapping pair of live colliders where at least one is a trigger. A pair whose side was
        /// disabled or destroyed since the last step gets Exit.
        /// </summary>
        public static void StepTriggers()
        {
            // Unity runs trigger checks in its fixed physics step, so there OnTriggerStay2D can
            // arrive zero or several times in one frame; here each overlapping pair gets exactly
            // one message per step.
            var live = LiveColliders();
            var shapes = live.Select(c => c.GetShape()).ToArray();
            var bodies = live.Select(c => c.AttachedBody()).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>(new PairComparer());
            for (int i = 0; i < live.Count; i++)
            {
                if (shapes[i].kind == ShapeKind.None) continue;
                for (int j = i + 1; j < live.Count; j++)
                {
                    // No Rigidbody2D is required on either side here; in Unity two colliders with
                    // no attached body never send trigger messages to each other.
                    if (!live[i].isTrigger && !live[j].isTrigger) continue;
                    if (shapes[j].kind == ShapeKind.None || ReferenceEquals(live[i].gameObject, live[j].gameObject)) continue;
                    if (bodies[i] != null && ReferenceEquals(bodies[i], bodies[j])) continue;
                    if (Overlaps(shapes[i], shapes[j])) now.Add((live[i], live[j]));
                }
            }

            var previous = s_pairs;
            s_pairs = now;
            foreach (var p in previous)
                if (!now.Contains(p)) Send(p, "OnTriggerExit2D");
            foreach (var p in now)
                Send(p, previous.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
        }

        private static void Send((Collider2D a, Collider2D b) pair, string message)
        {
            SendTo(pair.a, pair.b, message);
            SendTo(pair.b, pair.a, message);
        }

        /// <summary>To the collider's object and, as Unity does, to its attached body's object.</summary>
        private static void SendTo(Collider2D self, Collider2D other, string message)
        {
            if (self == null || self.gameObject == null) return;
            GameObject go = self.gameObject;
            if (go.activeInHierarchy) Engine.SendMessageTo(go, message, other);
            Rigidbody2D body = self.AttachedBody();
            if (body != null && !ReferenceEquals(body.gameObject, go) && body.gameObject.activeInHierarchy)
                Engine.SendMessageTo(body.gameObject, message, other);
        }

        // ---- geometry ----

        private static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        private static bool Overlaps(Shape s1, Shape s2)
        {
            if (s1.kind == ShapeKind.Edge || s2.kind == ShapeKind.Edge)
                return s1.max.x >= s2.min.x && s2.max.x >= s1.min.x && s1.max.y >= s2.min.y && s2.max.y >= s1.min.y
                    && EdgeOverlap(s1, s2);
            if (s1.max.x <= s2.min.x || s2.max.x <= s1.min.x || s1.max.y <= s2.min.y || s2.max.y <= s1.min.y) return false;
            if (s1.kind == ShapeKind.Box && s2.kind == ShapeKind.Box) return true;
            if (s1.kind == ShapeKind.Circle && s2.kind == ShapeKind.Circle)
                return (s1.center - s2.center).magnitude < s1.radius + s2.radius;
            Shape box = s1.kind == ShapeKind.Box ? s1 : s2, circle = s1.kind == ShapeKind.Box ? s2 : s1;
            var closest = new Vector2(Mathf.Clamp(circle.center.x, box.min.x, box.max.x), Mathf.Clamp(circle.center.y, box.min.y, box.max.y));
            return (closest - circle.center).magnitude < circle.radius;
        }

        private static bool EdgeOverlap(Shape s1, Shape s2)
        {
            Shape edge = s1.kind == ShapeKind.Edge ? s1 : s2, other = s1.kind == ShapeKind.Edge ? s2 : s1;
            if (edge.points.Length == 1) return SegmentHit(other, edge.points[0], edge.points[0], 0f) >= 0f;
            for (int i = 0; i + 1 < edge.points.Length; i++)
                if (SegmentHit(other, edge.points[i], edge.points[i + 1], 0f) >= 0f) return true;
            return false;
        }

        /// <summary>
        /// Fraction along a-b where the segment first meets the shape inflated by r; 0 when a is inside;
        /// -1 for a miss.
        /// </summary>
        internal static float SegmentHit(Shape s, Vector2 a, Vector2 b, float r)
        {
            Vector2 d = b - a;
            switch (s.kind)
            {
                case ShapeKind.Box:
                {
                    // Growing the box by r on each side gives it square corners, so a circle
                    // passing near a corner counts as a hit earlier than in Unity's rounded sweep,
                    // or where Unity reports no hit at all.
                    Vector2 min = s.min - new Vector2(r, r), max = s.max + new Vector2(r, r);
                    float tmin = 0f, tmax = 1f;
                    for (int axis = 0; axis < 2; axis++)
                    {
                        float o = axis == 0 ? a.x : a.y, dir = axis == 0 ? d.x : d.y;
                        float lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                        if (Math.Abs(dir) < 1e-9f)
                        {
                            if (o < lo || o > hi) return -1f;
                            continue;
                        }
                        float t1 = (lo - o) / dir, t2 = (hi - o) / dir;
                        if (t1 > t2) (t1, t2) = (t2, t1);
                        tmin = Math.Max(tmin, t1);
                        tmax = Math.Min(tmax, t2);
                        if (tmin > tmax) return -1f;
                    }
                    return tmin;
                }
                case ShapeKind.Circle:
                    return CircleHit(s.center, s.radius + r, a, d);
                case ShapeKind.Edge:
                {
                    float best = -1f;
                    var pts = s.points;
                    for (int i = 0; i < pts.Length; i++)
                    {
                        float t = -1f;
                        if (r > 0f) t = CircleHit(pts[i], r, a, d);
                        if (i + 1 < pts.Length)
                        {
                            Vector2 p = pts[i], e = pts[i + 1] - p;
                            t = Better(t, SegmentSegment(a, d, p, e));
                            if (r > 0f && e.magnitude > 0f)
                            {
                                if (DistanceToSegment(a, p, e) <= r) return 0f;
                                Vector2 n = new Vector2(-e.y, e.x).normalized * r;
                                t = Better(t, SegmentSegment(a, d, p + n, e));
                                t = Better(t, SegmentSegment(a, d, p - n, e));
                            }
                        }
                        best = Better(best, t);
                    }
                    return best;
                }
                default:
                    return -1f;
            }
        }

        private static float Better(float t1, float t2) => t1 < 0f ? t2 : t2 < 0f ? t1 : Math.Min(t1, t2);

        private static float CircleHit(Vector2 c, float radius, Vector2 a, Vector2 d)
        {
            Vector2 f = a - c;
            if (f.magnitude <= radius) return 0f;
            float qa = Vector2.Dot(d, d);
            if (qa < 1e-12f) return -1f;
            float qb = 2f * Vector2.Dot(f, d), qc = Vector2.Dot(f, f) - radius * radius;
            float disc = qb * qb - 4f * qa * qc;
            if (disc < 0f) return -1f;
            float t = (-qb - (float)Math.Sqrt(disc)) / (2f * qa);
            return t >= 0f && t <= 1f ? t : -1f;
        }

        /// <summary>Fraction along a+t*d where it crosses p+u*e, or -1.</summary>
        private static float SegmentSegment(Vector2 a, Vector2 d, Vector2 p, Vector2 e)
        {
            float denom = Cross(d, e);
            Vector2 ap = p - a;
            if (Math.Abs(denom) < 1e-12f)
            {
                if (d.magnitude < 1e-9f) return DistanceToSegment(a, p, e) < 1e-5f ? 0f : -1f;
                return -1f;
            }
            float t = Cross(ap, e) / denom, u = Cross(ap, d) / denom;
            return t >= 0f && t <= 1f && u >= 0f && u <= 1f ? t : -1f;
        }

        private static float DistanceToSegment(Vector2 x, Vector2 p, Vector2 e)
        {
            float len2 = Vector2.Dot(e, e);
            float u = len2 > 0f ? Mathf.Clamp01(Vector2.Dot(x - p, e) / len2) : 0f;
            return (p + e * u - x).magnitude;
        }
    }
}
