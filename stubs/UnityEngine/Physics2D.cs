// Stand-in for Unity's 2D physics: Rigidbody2D, the box, circle and polygon colliders,
// PhysicsMaterial2D, HingeJoint2D, Collision2D and its contacts, RaycastHit2D, LayerMask with one
// fixed layer table, and Physics2D: the queries the scripts call and a simple fixed step (gravity,
// push-out, bounce, friction, collision and trigger messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only None and FreezeRotation are defined here, and the fixed step never reads constraints.
    /// It moves bodies only along x and y and never turns them, whereas Unity also freezes position
    /// axes and rotates dynamic bodies whose rotation is not frozen.
    /// </summary>
    public enum RigidbodyConstraints2D { None = 0, FreezeRotation = 4 }
    public enum CollisionDetectionMode2D { Discrete = 0, Continuous = 1 }

    public partial class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public bool isKinematic;
        public RigidbodyConstraints2D constraints;
        public CollisionDetectionMode2D collisionDetectionMode;

        [NonSerialized] internal bool hasMoveTarget;
        [NonSerialized] internal Vector2 moveTarget;
        [NonSerialized] internal readonly List<Collider2D> attached = new List<Collider2D>();

        public Rigidbody2D() { Physics2D.Register(this); }

        /// <summary>The world position of the body's transform; setting it keeps z.</summary>
        public Vector2 position
        {
            get { return transform.position; }
            set { Physics2D.SetPosition(this, value); }
        }

        /// <summary>Moves the body to the position at the next fixed step.</summary>
        public void MovePosition(Vector2 position)
        {
            moveTarget = position;
            hasMoveTarget = true;
        }

        internal float inverseMass { get { return isKinematic ? 0f : 1f / (mass > 1e-6f ? mass : 1e-6f); } }
    }

    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
        public float bounciness;
        public PhysicsMaterial2D(string name) { this.name = name; }
    }

    public partial class Collider2D : Behaviour
    {
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;
        Vector2 m_Offset;

        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; Physics2D.Touch(this); } }

        // World geometry and bookkeeping of Physics2D; never copied by Instantiate.
        [NonSerialized] internal Physics2D.Shape shape;
        [NonSerialized] internal Rigidbody2D body;
        [NonSerialized] internal bool registered, pending, dirty = true, inMoving, inGrid, inLarge;
        [NonSerialized] internal int gx0, gy0, gx1, gy1, stamp;
        [NonSerialized] internal Transform[] keyT;
        [NonSerialized] internal Vector3[] keyP, keyS;
        [NonSerialized] internal Quaternion[] keyR;
        [NonSerialized] internal int keyN;

        public Collider2D() { Physics2D.Register(this); }

        /// <summary>Fills the world shape; w(p) = o + ax p.x + ay p.y maps local to world.</summary>
        internal virtual void BuildShape(Physics2D.Shape s, Vector2 o, Vector2 ax, Vector2 ay) { }

        internal static Vector2 W(Vector2 p, Vector2 o, Vector2 ax, Vector2 ay)
        {
            return new Vector2(o.x + ax.x * p.x + ay.x * p.y, o.y + ax.y * p.x + ay.y * p.y);
        }
    }

    public partial class BoxCollider2D : Collider2D
    {
        Vector2 m_Size = new Vector2(1f, 1f);
        public Vector2 size { get { return m_Size; } set { m_Size = value; Physics2D.Touch(this); } }

        internal override void BuildShape(Physics2D.Shape s, Vector2 o, Vector2 ax, Vector2 ay)
        {
            float hx = m_Size.x * 0.5f, hy = m_Size.y * 0.5f;
            Vector2 c = offset;
            var ring = new[]
            {
                W(new Vector2(c.x - hx, c.y - hy), o, ax, ay), W(new Vector2(c.x + hx, c.y - hy), o, ax, ay),
                W(new Vector2(c.x + hx, c.y + hy), o, ax, ay), W(new Vector2(c.x - hx, c.y + hy), o, ax, ay),
            };
            Physics2D.MakePolygon(s, new[] { ring }, true);
        }
    }

    public partial class CircleCollider2D : Collider2D
    {
        float m_Radius = 0.5f;
        public float radius { get { return m_Radius; } set { m_Radius = value; Physics2D.Touch(this); } }

        internal override void BuildShape(Physics2D.Shape s, Vector2 o, Vector2 ax, Vector2 ay)
        {
            s.circle = true;
            s.c = W(offset, o, ax, ay);
            s.r = Math.Abs(m_Radius) * Math.Max(ax.magnitude, ay.magnitude);
            s.minX = s.c.x - s.r; s.maxX = s.c.x + s.r;
            s.minY = s.c.y - s.r; s.maxY = s.c.y + s.r;
        }
    }

    public partial class PolygonCollider2D : Collider2D
    {
        List<Vector2[]> m_Paths = new List<Vector2[]>();

        public void SetPath(int index, Vector2[] points)
        {
            while (m_Paths.Count <= index) m_Paths.Add(new Vector2[0]);
            m_Paths[index] = points == null ? new Vector2[0] : (Vector2[])points.Clone();
            Physics2D.Touch(this);
        }

        internal override void BuildShape(Physics2D.Shape s, Vector2 o, Vector2 ax, Vector2 ay)
        {
            var rings = new List<Vector2[]>();
            Vector2 c = offset;
            foreach (Vector2[] path in m_Paths)
            {
                if (path == null || path.Length < 2) continue;
                var ring = new Vector2[path.Length];
                for (int i = 0; i < path.Length; i++) ring[i] = W(path[i] + c, o, ax, ay);
                rings.Add(ring);
            }
            Physics2D.MakePolygon(s, rings.ToArray(), false);
        }
    }

    public struct JointMotor2D
    {
        public float motorSpeed;
        public float maxMotorTorque;
    }

    /// <summary>Only its settings are kept: no scene here holds a jointed body.</summary>
    public partial class HingeJoint2D : Behaviour
    {
        public Vector2 anchor;
        public Vector2 connectedAnchor;
        public Rigidbody2D connectedBody;
        public bool useMotor;
        public JointMotor2D motor;
    }

    public struct ContactPoint2D
    {
        internal Vector2 m_Point, m_Normal;
        public Vector2 point { get { return m_Point; } }
        /// <summary>Points from the other collider toward the one receiving the message.</summary>
        public Vector2 normal { get { return m_Normal; } }
    }

    public partial class Collision2D
    {
        /// <summary>The other collider.</summary>
        public Collider2D collider { get; internal set; }
        /// <summary>The other side: its rigidbody's GameObject, or its collider's.</summary>
        public GameObject gameObject { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public partial struct RaycastHit2D
    {
        internal Collider2D m_Collider;
        internal Vector2 m_Point, m_Normal;
        internal float m_Distance;

        public Collider2D collider { get { return m_Collider; } }
        public Vector2 point { get { return m_Point; } }
        public Vector2 normal { get { return m_Normal; } }
        public float distance { get { return m_Distance; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
    }

    public partial struct LayerMask
    {
        /// <summary>The project's layers: Unity's built-in ones, then the names the scripts use.
        /// Layer 18 is left unnamed: scripts set it by number on small probes and popped hatches.</summary>
        public static readonly string[] layerNames =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Ground", "Wall", "Roof", "Line", "Light", "Agent", "Player", "Enemy",
            "Bullet", "Pickup", "", "Altar", "", "", "", "",
            "", "", "", "", "", "", "", "",
        };

        int m_Mask;
        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return Array.IndexOf(layerNames, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static partial class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        // The layer collision matrix of the project's settings: pairs of layers that never meet.
        static readonly bool[,] ignoredLayers = new bool[32, 32];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignoredLayers[layer1, layer2] = ignoredLayers[layer2, layer1] = ignore;
        }

        static bool LayersMeet(Collider2D a, Collider2D b)
        {
            return !ignoredLayers[a.gameObject.layer, b.gameObject.layer];
        }

        const int DefaultRaycastLayers = ~(1 << 2);
        const float Offset = 0.01f;          // colliders this close count as touching
        const float Slop = 0.005f;           // penetration left in place, so resting contacts stay
        const float BounceThreshold = 1f;    // slower impacts don't bounce
        const float Cell = 4f;               // broad-phase grid cell size
        const int SmallScene = 256;          // up to this many colliders, every query re-checks all

        // ---------------- queries ----------------

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return Nearest(Cast(origin, direction, distance, 0f, layerMask, true));
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = Cast(origin, direction, distance, 0f, layerMask, false);
            SortHits(hits);
            return hits.ToArray();
        }

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            return Nearest(Cast(origin, direction, distance, radius, layerMask, true));
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return OverlapCircle(point, radius, layerMask, float.NegativeInfinity).ToArray();
        }

        /// <summary>Only colliders whose transform z is at least minDepth.</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask, float minDepth)
        {
            return OverlapCircle(point, radius, layerMask, minDepth).ToArray();
        }

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask)
        {
            List<Collider2D> found = OverlapCircle(point, radius, layerMask, float.NegativeInfinity);
            int n = Math.Min(found.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = found[i];
            return n;
        }

        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            EnsureFresh();
            var found = new List<Collider2D>();
            foreach (Collider2D c in Candidates(point.x, point.y, point.x, point.y))
                if (Usable(c, DefaultRaycastLayers) && PointInside(c.shape, point)) found.Add(c);
            SortById(found);
            return found.ToArray();
        }

        static List<Collider2D> OverlapCircle(Vector2 p, float r, int mask, float minDepth)
        {
            EnsureFresh();
            var found = new List<Collider2D>();
            foreach (Collider2D c in Candidates(p.x - r, p.y - r, p.x + r, p.y + r))
            {
                if (!Usable(c, mask) || !OverlapsCircle(c.shape, p, r)) continue;
                if (!float.IsNegativeInfinity(minDepth) && c.transform.position.z < minDepth) continue;
                found.Add(c);
            }
            SortById(found);
            return found;
        }

        /// <summary>Ray (radius 0) or circle hits along the path. With nearestOnly the walk along the
        /// path stops once a hit is found that nothing farther along could beat.</summary>
        static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance, float radius, int mask, bool nearestOnly)
        {
            var hits = new List<RaycastHit2D>();
            float len = direction.magnitude;
            if (!(len > 1e-9f)) return hits;
            Vector2 d = direction / len;
            if (!(distance >= 0f)) distance = 0f;
            radius = Math.Abs(radius);
            EnsureFresh();
            float best = float.PositiveInfinity;
            var list = new List<Collider2D>();
            stampCounter++;
            Vector2 end = origin + d * (float.IsInfinity(distance) ? 1e6f : distance);
            foreach (Collider2D c in moving)
                Consider(c, stampCounter, Math.Min(origin.x, end.x) - radius, Math.Min(origin.y, end.y) - radius,
                         Math.Max(origin.x, end.x) + radius, Math.Max(origin.y, end.y) + radius, list);
            CastAgainst(list, origin, d, distance, radius, mask, hits, ref best);
            double chunks = Math.Ceiling(distance / Cell);
            bool whole = chunks > 4096 || double.IsNaN(chunks);
            int n = whole ? 1 : Math.Max(1, (int)chunks);
            for (int i = 0; i < n; i++)
            {
                list.Clear();
                if (whole) GatherStatics(float.NegativeInfinity, float.NegativeInfinity, float.PositiveInfinity, float.PositiveInfinity, list);
                else
                {
                    Vector2 a = origin + d * (i * Cell), b = origin + d * Math.Min((i + 1) * Cell, distance);
                    GatherStatics(Math.Min(a.x, b.x) - radius, Math.Min(a.y, b.y) - radius, Math.Max(a.x, b.x) + radius, Math.Max(a.y, b.y) + radius, list);
                }
                RecheckStatics(list);
                CastAgainst(list, origin, d, distance, radius, mask, hits, ref best);
                if (nearestOnly && best <= (i + 1) * Cell) break;
            }
            return hits;
        }

        static void CastAgainst(List<Collider2D> list, Vector2 origin, Vector2 d, float distance, float radius, int mask,
                                List<RaycastHit2D> hits, ref float best)
        {
            foreach (Collider2D c in list)
            {
                if (!Usable(c, mask)) continue;
                float t;
                Vector2 n, p;
                bool hit = radius > 0f ? CircleCastShape(c.shape, origin, radius, d, distance, false, out t, out n, out p)
                                       : RayShape(c.shape, origin, d, distance, out t, out n, out p);
                if (!hit) continue;
                best = Math.Min(best, t);
                hits.Add(new RaycastHit2D
                {
                    m_Collider = c, m_Point = p, m_Normal = n, m_Distance = t,
                });
            }
        }

        static RaycastHit2D Nearest(List<RaycastHit2D> hits)
        {
            RaycastHit2D best = default(RaycastHit2D);
            foreach (RaycastHit2D h in hits)
                if (best.m_Collider == null || h.m_Distance < best.m_Distance) best = h;
            return best;
        }

        static void SortHits(List<RaycastHit2D> hits)
        {
            for (int i = 1; i < hits.Count; i++)   // insertion sort: stable, and lists are short
            {
                RaycastHit2D h = hits[i];
                int j = i - 1;
                while (j >= 0 && hits[j].m_Distance > h.m_Distance) { hits[j + 1] = hits[j]; j--; }
                hits[j + 1] = h;
            }
        }

        static void SortById(List<Collider2D> list)
        {
            list.Sort((a, b) => a.GetInstanceID().CompareTo(b.GetInstanceID()));
        }

        static bool Usable(Collider2D c, int mask)
        {
            if (!Active(c)) return false;
            int layer = c.gameObject.layer;
            return layer >= 0 && layer < 32 && (mask & (1 << layer)) != 0;
        }

        static bool Active(Collider2D c)
        {
            return c.registered && !c.destroyed && c.shape != null && c.enabled && c.gameObject != null && c.gameObject.live;
        }

        // ---------------- registry, shapes and the broad phase ----------------

        internal sealed class Shape
        {
            public bool circle;
            public Vector2 c;
            public float r;
            public Vector2[][] rings = NoRings;   // closed outlines, counter-clockwise
            public Vector2[][] parts = NoRings;   // convex pieces: the outline itself, or each edge of a concave one
            public float minX, minY, maxX, maxY;
        }
        static readonly Vector2[][] NoRings = new Vector2[0][];

        internal struct Manifold
        {
            public Vector2 n;        // from the first shape toward the second
            public float depth;      // penetration; slightly negative when only touching
            public Vector2 p0, p1;
            public int count;
        }

        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly List<Collider2D> pending = new List<Collider2D>();
        static readonly List<Collider2D> moving = new List<Collider2D>();   // attached to a rigidbody
        static readonly List<Collider2D> large = new List<Collider2D>();
        static readonly Dictionary<long, List<Collider2D>> grid = new Dictionary<long, List<Collider2D>>();
        static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static int bodyVersion, seenBodyVersion = -1, passFrame = -1, stampCounter, removedCount;

        internal static void Register(Collider2D c)
        {
            c.registered = true;
            colliders.Add(c);
            c.pending = true;
            pending.Add(c);
        }
        internal static void Register(Rigidbody2D b) { bodies.Add(b); bodyVersion++; }

        /// <summary>A collider's size, offset or path changed.</summary>
        internal static void Touch(Collider2D c)
        {
            c.dirty = true;
            if (c.registered && !c.pending) { c.pending = true; pending.Add(c); }
        }

        static void Unregister(Collider2D c)
        {
            if (!c.registered) return;
            c.registered = false;
            removedCount++;
            GridRemove(c);
            if (c.inMoving) { moving.Remove(c); c.inMoving = false; }
        }

        internal static void SetPosition(Rigidbody2D b, Vector2 p)
        {
            Vector3 cur = b.transform.position;
            b.transform.position = new Vector3(p.x, p.y, cur.z);
        }

        static bool Same(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        static bool Same(Quaternion a, Quaternion b) { return a.x == b.x && a.y == b.y && a.z == b.z && a.w == b.w; }

        /// <summary>Rebuilds the collider's world shape if it or any of its transforms changed.</summary>
        static bool Refresh(Collider2D c)
        {
            Transform t = c.gameObject.transform;
            if (!c.dirty && c.keyT != null && c.shape != null)
            {
                int i = 0;
                bool same = true;
                for (Transform x = t; x != null; x = x.parentT, i++)
                {
                    if (i >= c.keyN || !ReferenceEquals(c.keyT[i], x) || !Same(c.keyP[i], x.localPosition)
                        || !Same(c.keyR[i], x.localRotation) || !Same(c.keyS[i], x.localScale)) { same = false; break; }
                }
                if (same && i == c.keyN) return false;
            }
            int depth = 0;
            for (Transform x = t; x != null; x = x.parentT) depth++;
            if (c.keyT == null || c.keyT.Length < depth)
            {
                c.keyT = new Transform[depth]; c.keyP = new Vector3[depth];
                c.keyR = new Quaternion[depth]; c.keyS = new Vector3[depth];
            }
            int k = 0;
            for (Transform x = t; x != null; x = x.parentT, k++)
            {
                c.keyT[k] = x; c.keyP[k] = x.localPosition; c.keyR[k] = x.localRotation; c.keyS[k] = x.localScale;
            }
            c.keyN = depth;
            c.dirty = false;
            Vector2 o = t.TransformPoint(Vector3.zero);
            Vector2 ax = (Vector2)t.TransformPoint(new Vector3(1f, 0f, 0f)) - o;
            Vector2 ay = (Vector2)t.TransformPoint(new Vector3(0f, 1f, 0f)) - o;
            var s = new Shape();
            c.BuildShape(s, o, ax, ay);
            c.shape = s;
            return true;
        }

        internal static void MakePolygon(Shape s, Vector2[][] rings, bool convex)
        {
            s.circle = false;
            s.minX = s.minY = float.PositiveInfinity;
            s.maxX = s.maxY = float.NegativeInfinity;
            foreach (Vector2[] ring in rings)
            {
                if (ring.Length >= 3 && SignedArea(ring) < 0f) Array.Reverse(ring);
                foreach (Vector2 p in ring)
                {
                    if (p.x < s.minX) s.minX = p.x;
                    if (p.x > s.maxX) s.maxX = p.x;
                    if (p.y < s.minY) s.minY = p.y;
                    if (p.y > s.maxY) s.maxY = p.y;
                }
            }
            s.rings = rings;
            if (!convex) convex = rings.Length == 1 && rings[0].Length >= 3 && IsConvex(rings[0]);
            if (convex) { s.parts = rings; return; }
            var parts = new List<Vector2[]>();
            foreach (Vector2[] ring in rings)
                for (int i = 0, n = EdgeCount(ring); i < n; i++) parts.Add(new[] { ring[i], ring[(i + 1) % ring.Length] });
            s.parts = parts.ToArray();
        }

        static float SignedArea(Vector2[] ring)
        {
            float a = 0f;
            for (int i = 0; i < ring.Length; i++) a += Cross(ring[i], ring[(i + 1) % ring.Length]);
            return a * 0.5f;
        }

        static bool IsConvex(Vector2[] ring)
        {
            int n = ring.Length;
            for (int i = 0; i < n; i++)
            {
                Vector2 e0 = ring[(i + 1) % n] - ring[i], e1 = ring[(i + 2) % n] - ring[(i + 1) % n];
                if (Cross(e0, e1) < -1e-6f * (e0.magnitude * e1.magnitude + 1e-12f)) return false;
            }
            return true;
        }

        static int EdgeCount(Vector2[] ring) { return ring.Length < 2 ? 0 : ring.Length == 2 ? 1 : ring.Length; }

        static Rigidbody2D FindBody(Collider2D c)
        {
            for (Transform t = c.gameObject.transform; t != null; t = t.parentT)
                foreach (Component comp in t.gameObject.components)
                    if (comp is Rigidbody2D rb && !rb.destroyed) return rb;
            return null;
        }

        static void Update(Collider2D c, bool force)
        {
            if (Refresh(c) || force) { c.body = FindBody(c); Place(c); }
        }

        /// <summary>Puts a collider on a rigidbody in the moving list and any other in the grid.</summary>
        static void Place(Collider2D c)
        {
            if (c.body != null)
            {
                GridRemove(c);
                if (!c.inMoving) { moving.Add(c); c.inMoving = true; }
                return;
            }
            if (c.inMoving) { moving.Remove(c); c.inMoving = false; }
            Shape s = c.shape;
            if (s == null) { GridRemove(c); return; }
            int x0 = CellOf(s.minX), y0 = CellOf(s.minY), x1 = CellOf(s.maxX), y1 = CellOf(s.maxY);
            if (c.inGrid && x0 == c.gx0 && y0 == c.gy0 && x1 == c.gx1 && y1 == c.gy1) return;
            GridRemove(c);
            if (float.IsNaN(s.minX + s.minY + s.maxX + s.maxY) || (long)(x1 - x0 + 1) * (y1 - y0 + 1) > 64)
            {
                large.Add(c);
                c.inLarge = true;
                return;
            }
            c.gx0 = x0; c.gy0 = y0; c.gx1 = x1; c.gy1 = y1;
            for (int x = x0; x <= x1; x++)
                for (int y = y0; y <= y1; y++)
                {
                    if (!grid.TryGetValue(Key(x, y), out List<Collider2D> list)) grid[Key(x, y)] = list = new List<Collider2D>();
                    list.Add(c);
                }
            c.inGrid = true;
        }

        static void GridRemove(Collider2D c)
        {
            if (c.inLarge) { large.Remove(c); c.inLarge = false; }
            if (!c.inGrid) return;
            for (int x = c.gx0; x <= c.gx1; x++)
                for (int y = c.gy0; y <= c.gy1; y++)
                    if (grid.TryGetValue(Key(x, y), out List<Collider2D> list)) list.Remove(c);
            c.inGrid = false;
        }

        static long Key(int x, int y) { return ((long)x << 32) | (uint)y; }

        static int CellOf(float v)
        {
            if (float.IsNaN(v)) return 0;
            double q = Math.Floor(v / Cell);
            return (int)Math.Max(-1e8, Math.Min(1e8, q));
        }

        /// <summary>Re-checks every collider. Runs at each step and at the first query of a frame.</summary>
        static void FullPass()
        {
            bool rebind = seenBodyVersion != bodyVersion;
            seenBodyVersion = bodyVersion;
            if (removedCount > 0) { colliders.RemoveAll(c => !c.registered); removedCount = 0; }
            foreach (Rigidbody2D b in bodies) b.attached.Clear();
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider2D c = colliders[i];
                if (c.destroyed || c.gameObject == null) continue;
                if (c.gameObject.isAsset) { Unregister(c); continue; }
                bool changed = Refresh(c);
                if (changed || rebind || c.pending) { c.body = FindBody(c); Place(c); }
                c.pending = false;
                if (c.body != null) c.body.attached.Add(c);
            }
            pending.Clear();
            passFrame = Time.frameCount;
        }

        static readonly List<Collider2D> changedBuffer = new List<Collider2D>();

        static void EnsureFresh()
        {
            if (passFrame != Time.frameCount || seenBodyVersion != bodyVersion || colliders.Count <= SmallScene)
            {
                FullPass();
                return;
            }
            if (pending.Count > 0)
            {
                Collider2D[] batch = pending.ToArray();
                pending.Clear();
                foreach (Collider2D c in batch)
                {
                    c.pending = false;
                    if (!c.registered || c.destroyed || c.gameObject == null) continue;
                    if (c.gameObject.isAsset) { Unregister(c); continue; }
                    Update(c, true);
                }
            }
            changedBuffer.Clear();
            foreach (Collider2D c in moving) if (Refresh(c)) changedBuffer.Add(c);
            foreach (Collider2D c in changedBuffer) Update(c, true);
        }

        /// <summary>Colliders whose bounds may meet the box; static ones are re-checked on the way.</summary>
        static List<Collider2D> Candidates(float minX, float minY, float maxX, float maxY)
        {
            var list = new List<Collider2D>();
            stampCounter++;
            Gather(minX, minY, maxX, maxY, list);
            RecheckStatics(list);
            return list;
        }

        static void RecheckStatics(List<Collider2D> list)
        {
            foreach (Collider2D c in list)
                if (!c.inMoving && c.registered && !c.destroyed && c.gameObject != null) Update(c, false);
        }

        static void Gather(float minX, float minY, float maxX, float maxY, List<Collider2D> into)
        {
            GatherStatics(minX, minY, maxX, maxY, into);
            foreach (Collider2D c in moving) Consider(c, stampCounter, minX, minY, maxX, maxY, into);
        }

        static void GatherStatics(float minX, float minY, float maxX, float maxY, List<Collider2D> into)
        {
            int stamp = stampCounter;
            int x0 = CellOf(minX), y0 = CellOf(minY), x1 = CellOf(maxX), y1 = CellOf(maxY);
            if ((long)(x1 - x0 + 1) * (y1 - y0 + 1) > 2048)
            {
                foreach (Collider2D c in colliders)
                    if (c.registered && !c.inMoving) Consider(c, stamp, minX, minY, maxX, maxY, into);
                return;
            }
            for (int x = x0; x <= x1; x++)
                for (int y = y0; y <= y1; y++)
                    if (grid.TryGetValue(Key(x, y), out List<Collider2D> cell))
                        foreach (Collider2D c in cell) Consider(c, stamp, minX, minY, maxX, maxY, into);
            foreach (Collider2D c in large) Consider(c, stamp, minX, minY, maxX, maxY, into);
        }

        static void Consider(Collider2D c, int stamp, float minX, float minY, float maxX, float maxY, List<Collider2D> into)
        {
            Shape s = c.shape;
            if (c.stamp == stamp || s == null) return;
            if (s.maxX < minX || s.minX > maxX || s.maxY < minY || s.minY > maxY) return;
            c.stamp = stamp;
            into.Add(c);
        }

        // ---------------- geometry ----------------

        static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }
        static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }

        static bool PointInside(Shape s, Vector2 p)
        {
            if (s.circle) return (p - s.c).sqrMagnitude <= s.r * s.r;
            bool inside = false;
            foreach (Vector2[] ring in s.rings)
            {
                if (ring.Length < 3) continue;
                for (int i = 0, j = ring.Length - 1; i < ring.Length; j = i++)
                {
                    Vector2 a = ring[i], b = ring[j];
                    if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
                }
            }
            return inside;
        }

        /// <summary>The nearest point on the outline, its distance, and that edge's outward normal.</summary>
        static bool Closest(Shape s, Vector2 p, out Vector2 q, out float dist, out Vector2 edgeNormal)
        {
            q = p; dist = float.PositiveInfinity; edgeNormal = Vector2.up;
            bool any = false;
            float best = float.PositiveInfinity;
            foreach (Vector2[] ring in s.rings)
                for (int i = 0, n = EdgeCount(ring); i < n; i++)
                    ClosestOnEdge(ring[i], ring[(i + 1) % ring.Length], p, ref best, ref q, ref edgeNormal, ref any);
            if (any) dist = (float)Math.Sqrt(best);
            return any;
        }

        static void ClosestOnEdge(Vector2 a, Vector2 b, Vector2 p, ref float best, ref Vector2 q, ref Vector2 normal, ref bool any)
        {
            Vector2 e = b - a;
            float l2 = e.sqrMagnitude;
            float u = l2 > 1e-12f ? Math.Max(0f, Math.Min(1f, Dot(p - a, e) / l2)) : 0f;
            Vector2 c = a + e * u;
            float d2 = (p - c).sqrMagnitude;
            if (any && d2 >= best) return;
            any = true;
            best = d2; q = c;
            if (l2 > 1e-12f)
            {
                float l = (float)Math.Sqrt(l2);
                normal = new Vector2(e.y / l, -e.x / l);
            }
        }

        static bool OverlapsCircle(Shape s, Vector2 p, float r)
        {
            if (s.circle) return (p - s.c).sqrMagnitude < (r + s.r) * (r + s.r);
            if (PointInside(s, p)) return true;
            return Closest(s, p, out _, out float dist, out _) && dist < r;
        }

        static bool RayCircle(Vector2 o, Vector2 d, Vector2 c, float r, out float t)
        {
            Vector2 f = o - c;
            float b = Dot(f, d), cc = Dot(f, f) - r * r, disc = b * b - cc;
            t = 0f;
            if (disc < 0f) return false;
            t = -b - (float)Math.Sqrt(disc);
            if (t < 0f) { if (t < -1e-4f) return false; t = 0f; }
            return true;
        }

        static bool RaySegment(Vector2 o, Vector2 d, Vector2 a, Vector2 b, out float t)
        {
            Vector2 e = b - a, w = a - o;
            float den = Cross(d, e);
            t = 0f;
            if (Math.Abs(den) < 1e-12f) return false;
            t = Cross(w, e) / den;
            float u = Cross(w, d) / den;
            return t >= 0f && u >= -1e-6f && u <= 1f + 1e-6f;
        }

        /// <summary>A ray starting inside the shape hits it at distance 0.</summary>
        static bool RayShape(Shape s, Vector2 o, Vector2 d, float max, out float t, out Vector2 n, out Vector2 p)
        {
            t = 0f; n = -d; p = o;
            if (PointInside(s, o)) return true;
            if (s.circle)
            {
                if (!RayCircle(o, d, s.c, s.r, out t) || t > max) return false;
                p = o + d * t;
                n = Unit(p - s.c, -d);
                return true;
            }
            bool hit = false;
            float best = max;
            foreach (Vector2[] ring in s.rings)
                for (int i = 0, m = EdgeCount(ring); i < m; i++)
                {
                    Vector2 a = ring[i], b = ring[(i + 1) % ring.Length];
                    if (!RaySegment(o, d, a, b, out float tt) || tt > best) continue;
                    if (hit && tt == best) continue;
                    hit = true; best = tt;
                    Vector2 e = b - a;
                    n = Unit(new Vector2(e.y, -e.x), -d);
                    if (Dot(n, d) > 0f) n = -n;
                }
            if (!hit) return false;
            t = best; p = o + d * t;
            return true;
        }

        /// <summary>A circle of radius r moved from o along d. Starting overlapped hits at distance 0,
        /// unless skipOverlap.</summary>
        static bool CircleCastShape(Shape s, Vector2 o, float r, Vector2 d, float max, bool skipOverlap,
                                    out float t, out Vector2 n, out Vector2 p)
        {
            t = 0f; n = -d; p = o;
            if (OverlapsCircle(s, o, r))
            {
                if (skipOverlap) return false;
                if (s.circle) { n = Unit(o - s.c, -d); p = s.c + n * s.r; }
                else if (PolyCircle(s, o, r, out Manifold m)) { n = -m.n; p = m.p0; }
                return true;
            }
            if (s.circle)
            {
                if (!RayCircle(o, d, s.c, s.r + r, out t) || t > max) return false;
                n = Unit(o + d * t - s.c, -d);
                p = s.c + n * s.r;
                return true;
            }
            bool hit = false;
            float best = max;
            foreach (Vector2[] ring in s.rings)
            {
                for (int i = 0, m = EdgeCount(ring); i < m; i++)
                {
                    Vector2 a = ring[i], b = ring[(i + 1) % ring.Length], e = b - a;
                    float l = e.magnitude;
                    if (l < 1e-9f) continue;
                    Vector2 mn = new Vector2(e.y / l, -e.x / l);
                    float side = Dot(o - a, mn);
                    if (side < 0f || side == 0f && Dot(d, mn) > 0f) mn = -mn;
                    if (!RaySegment(o, d, a + mn * r, b + mn * r, out float tt) || tt > best) continue;
                    hit = true; best = tt; n = mn; p = o + d * tt - mn * r;
                }
                foreach (Vector2 v in ring)
                {
                    if (!RayCircle(o, d, v, r, out float tt) || tt > best) continue;
                    hit = true; best = tt; n = Unit(o + d * tt - v, -d); p = v;
                }
            }
            if (!hit) return false;
            t = best;
            return true;
        }

        static Vector2 Unit(Vector2 v, Vector2 fallback)
        {
            float m = v.magnitude;
            return m > 1e-9f ? v / m : fallback;
        }

        /// <summary>Contact between two shapes, with the normal from a toward b.</summary>
        static bool Collide(Shape a, Shape b, out Manifold m)
        {
            if (a.circle && b.circle)
            {
                m = default(Manifold);
                Vector2 d = b.c - a.c;
                float dist = d.magnitude;
                m.depth = a.r + b.r - dist;
                if (m.depth <= -Offset) return false;
                m.n = dist > 1e-9f ? d / dist : Vector2.up;
                m.p0 = a.c + m.n * (a.r - m.depth * 0.5f);
                m.count = 1;
                return true;
            }
            if (b.circle) return PolyCircle(a, b.c, b.r, out m);
            if (a.circle)
            {
                bool hit = PolyCircle(b, a.c, a.r, out m);
                m.n = -m.n;
                return hit;
            }
            m = default(Manifold);
            bool any = false;
            foreach (Vector2[] pa in a.parts)
                foreach (Vector2[] pb in b.parts)
                {
                    if (!BoundsMeet(pa, pb)) continue;
                    if (Sat(pa, pb, out Manifold mm) && (!any || mm.depth > m.depth)) { m = mm; any = true; }
                }
            return any;
        }

        static bool PolyCircle(Shape a, Vector2 c, float r, out Manifold m)
        {
            m = default(Manifold);
            if (!Closest(a, c, out Vector2 q, out float dist, out Vector2 en)) return false;
            if (PointInside(a, c))
            {
                m.n = dist > 1e-6f ? (q - c) / dist : en;
                m.depth = r + dist;
            }
            else
            {
                m.n = dist > 1e-6f ? (c - q) / dist : en;
                m.depth = r - dist;
            }
            if (m.depth <= -Offset) return false;
            m.p0 = q;
            m.count = 1;
            return true;
        }

        static bool BoundsMeet(Vector2[] p, Vector2[] q)
        {
            float pminX = float.PositiveInfinity, pminY = float.PositiveInfinity, pmaxX = float.NegativeInfinity, pmaxY = float.NegativeInfinity;
            foreach (Vector2 v in p) { pminX = Math.Min(pminX, v.x); pmaxX = Math.Max(pmaxX, v.x); pminY = Math.Min(pminY, v.y); pmaxY = Math.Max(pmaxY, v.y); }
            foreach (Vector2 v in q)
                if (v.x >= pminX - Offset && v.x <= pmaxX + Offset && v.y >= pminY - Offset && v.y <= pmaxY + Offset) return true;
            float qminX = float.PositiveInfinity, qminY = float.PositiveInfinity, qmaxX = float.NegativeInfinity, qmaxY = float.NegativeInfinity;
            foreach (Vector2 v in q) { qminX = Math.Min(qminX, v.x); qmaxX = Math.Max(qmaxX, v.x); qminY = Math.Min(qminY, v.y); qmaxY = Math.Max(qmaxY, v.y); }
            return !(qmaxX < pminX - Offset || qminX > pmaxX + Offset || qmaxY < pminY - Offset || qminY > pmaxY + Offset);
        }

        /// <summary>Separating axes of two convex pieces (a two-point piece is a segment).</summary>
        static bool Sat(Vector2[] p, Vector2[] q, out Manifold m)
        {
            m = default(Manifold);
            float best = float.NegativeInfinity;
            Vector2[] refRing = null;
            int refIndex = -1;
            Axes(p, q, ref best, ref refRing, ref refIndex);
            Axes(q, p, ref best, ref refRing, ref refIndex);
            if (refRing == null || best > Offset) return false;
            Vector2[] inc = ReferenceEquals(refRing, p) ? q : p;
            Vector2 a = refRing[refIndex], b = refRing[(refIndex + 1) % refRing.Length], e = b - a;
            float len = e.magnitude;
            Vector2 t = e / len, mn = new Vector2(t.y, -t.x);
            m.n = ReferenceEquals(refRing, p) ? mn : -mn;
            m.depth = -best;
            float d0 = float.PositiveInfinity, d1 = float.PositiveInfinity;
            foreach (Vector2 v in inc)
            {
                float dist = Dot(v - a, mn);
                if (dist > Offset) continue;
                Vector2 pt = a + t * Math.Max(0f, Math.Min(len, Dot(v - a, t)));
                if (dist < d0) { d1 = d0; m.p1 = m.p0; d0 = dist; m.p0 = pt; }
                else if (dist < d1) { d1 = dist; m.p1 = pt; }
                m.count = Math.Min(2, m.count + 1);
            }
            return true;
        }

        static void Axes(Vector2[] r, Vector2[] other, ref float best, ref Vector2[] refRing, ref int refIndex)
        {
            int n = r.Length;
            if (n < 2) return;
            for (int i = 0; i < n; i++)
            {
                Vector2 a = r[i], e = r[(i + 1) % n] - a;
                float l = e.magnitude;
                if (l < 1e-9f) continue;
                Vector2 mn = new Vector2(e.y / l, -e.x / l);
                float s = float.PositiveInfinity;
                foreach (Vector2 v in other) s = Math.Min(s, Dot(v - a, mn));
                if (s > best) { best = s; refRing = r; refIndex = i; }
            }
        }

        // ---------------- the fixed step ----------------

        sealed class Pair
        {
            public Collider2D a, b;
            public bool trigger, fresh;
            public int step;
            public Manifold m;
        }

        struct Message
        {
            public string name;
            public Collider2D self, other;
            public bool trigger;
            public Manifold m;   // normal from self toward other
            public bool exit;
        }

        static readonly Dictionary<long, Pair> pairs = new Dictionary<long, Pair>();
        static readonly List<Message> switched = new List<Message>();   // pairs that turned trigger or back
        static int stepIndex;

        static long PairKey(Object a, Object b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
        }

        static bool Dynamic(Rigidbody2D b) { return b != null && !b.isKinematic; }

        internal static void Step(float dt)
        {
            if (!(dt > 0f)) return;
            FullPass();
            stepIndex++;
            Integrate(dt);
            switched.Clear();
            SolveContacts();
            var messages = new List<Message>(switched);
            foreach (KeyValuePair<long, Pair> kv in new List<KeyValuePair<long, Pair>>(pairs))
            {
                Pair pr = kv.Value;
                if (pr.step != stepIndex)
                {
                    pairs.Remove(kv.Key);
                    AddMessages(messages, pr, "Exit");
                }
                else
                {
                    AddMessages(messages, pr, pr.fresh ? "Enter" : "Stay");
                    pr.fresh = false;
                }
            }
            foreach (Message msg in messages) Send(msg);
        }

        static void AddMessages(List<Message> into, Pair pr, string phase)
        {
            string name = (pr.trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            Manifold back = pr.m;
            back.n = -pr.m.n;
            into.Add(new Message { name = name, self = pr.a, other = pr.b, trigger = pr.trigger, m = pr.m, exit = phase == "Exit" });
            into.Add(new Message { name = name, self = pr.b, other = pr.a, trigger = pr.trigger, m = back, exit = phase == "Exit" });
        }

        /// <summary>Dynamic bodies go to their own world position, independent of a moving parent.
        /// Kinematic ones move by their velocity from wherever their parent carried them.</summary>
        static void Integrate(float dt)
        {
            var moves = new List<(Rigidbody2D body, Vector2 target, bool delta, int depth, int index)>();
            foreach (Rigidbody2D b in bodies)
            {
                if (b.destroyed || b.gameObject == null || !b.gameObject.live) continue;
                Vector2 start = b.transform.position, target;
                bool delta = false;
                if (b.hasMoveTarget)
                {
                    target = b.moveTarget;
                    b.hasMoveTarget = false;
                }
                else if (b.isKinematic)
                {
                    if (b.velocity == Vector2.zero) continue;
                    target = b.velocity * dt;
                    delta = true;
                }
                else
                {
                    b.velocity += gravity * (b.gravityScale * dt);
                    target = start + b.velocity * dt;
                    if (b.collisionDetectionMode == CollisionDetectionMode2D.Continuous) target = Sweep(b, start, target);
                }
                int depth = 0;
                for (Transform t = b.transform.parentT; t != null; t = t.parentT) depth++;
                moves.Add((b, target, delta, depth, moves.Count));
            }
            moves.Sort((x, y) => x.depth != y.depth ? x.depth.CompareTo(y.depth) : x.index.CompareTo(y.index));
            foreach (var mv in moves)
                SetPosition(mv.body, mv.delta ? (Vector2)mv.body.transform.position + mv.target : mv.target);
            RefreshMoving();
        }

        static void RefreshMoving()
        {
            changedBuffer.Clear();
            foreach (Collider2D c in moving) if (Refresh(c)) changedBuffer.Add(c);
            foreach (Collider2D c in changedBuffer) Update(c, true);
        }

        /// <summary>Continuous detection: stops a body's circles at the first static or kinematic
        /// collider in their way.</summary>
        static Vector2 Sweep(Rigidbody2D b, Vector2 start, Vector2 target)
        {
            Vector2 delta = target - start;
            float len = delta.magnitude;
            if (len < 1e-6f) return target;
            Vector2 d = delta / len;
            float best = len;
            bool hit = false;
            foreach (Collider2D c in b.attached)
            {
                // Only circle colliders are swept. On a Continuous body, a box or polygon collider
                // can still pass through thin colliders as it would in Discrete mode, while
                // Unity's continuous detection covers every collider shape.
                if (c.isTrigger || !Active(c) || !c.shape.circle) continue;
                Shape s = c.shape;
                Vector2 end = s.c + delta;
                var list = new List<Collider2D>();
                stampCounter++;
                Gather(Math.Min(s.c.x, end.x) - s.r, Math.Min(s.c.y, end.y) - s.r,
                       Math.Max(s.c.x, end.x) + s.r, Math.Max(s.c.y, end.y) + s.r, list);
                foreach (Collider2D o in list)
                {
                    if (o.isTrigger || !Active(o) || o.body == b || Dynamic(o.body) || !LayersMeet(c, o)) continue;
                    if (CircleCastShape(o.shape, s.c, s.r, d, best, true, out float t, out _, out _) && t < best)
                    {
                        best = t;
                        hit = true;
                    }
                }
            }
            return hit ? start + d * Math.Min(len, best + Slop) : target;
        }

        static void MoveBody(Rigidbody2D b, Vector2 delta)
        {
            SetPosition(b, (Vector2)b.transform.position + delta);
            foreach (Collider2D c in b.attached) if (c.registered && !c.destroyed) Refresh(c);
        }

        static readonly List<Collider2D> heldBuffer = new List<Collider2D>();

        /// <summary>A push from another body, held by the static and kinematic colliders in its way:
        /// it goes no deeper into those its circles touch and stops at the first one it meets, so a
        /// pushed body never crosses a wall.</summary>
        static Vector2 Held(Rigidbody2D b, Vector2 delta)
        {
            List<Collider2D> list = heldBuffer;
            foreach (Collider2D c in b.attached)
            {
                if (c.isTrigger || !Active(c) || !c.shape.circle) continue;
                Shape s = c.shape;
                Vector2 end = s.c + delta;
                list.Clear();
                stampCounter++;
                Gather(Math.Min(s.c.x, end.x) - s.r - Offset, Math.Min(s.c.y, end.y) - s.r - Offset,
                       Math.Max(s.c.x, end.x) + s.r + Offset, Math.Max(s.c.y, end.y) + s.r + Offset, list);
                list.RemoveAll(o => o.isTrigger || !Active(o) || o.body == b || Dynamic(o.body) || !LayersMeet(c, o));
                foreach (Collider2D o in list)
                    if (Collide(s, o.shape, out Manifold m) && m.depth > 0f && Dot(delta, m.n) > 0f) delta -= m.n * Dot(delta, m.n);
                float len = delta.magnitude;
                if (len < 1e-6f) continue;
                Vector2 d = delta / len;
                float best = len;
                foreach (Collider2D o in list)
                    if (CircleCastShape(o.shape, s.c, s.r, d, best, true, out float t, out _, out _) && t < best) best = t;
                delta = d * best;
            }
            return delta;
        }

        static void SolveContacts()
        {
            var candidates = new List<Collider2D>();
            for (int iter = 0; iter < 3; iter++)
            {
                bool pushed = false;
                foreach (Collider2D a in moving.ToArray())
                {
                    if (!Active(a) || a.body == null) continue;
                    Shape sa = a.shape;
                    candidates.Clear();
                    stampCounter++;
                    Gather(sa.minX - Offset, sa.minY - Offset, sa.maxX + Offset, sa.maxY + Offset, candidates);
                    foreach (Collider2D b in candidates)
                    {
                        if (ReferenceEquals(b, a) || !Active(b) || !Active(a) || !LayersMeet(a, b)) continue;
                        Rigidbody2D bb = b.inMoving ? b.body : null;
                        if (ReferenceEquals(bb, a.body)) continue;
                        if (bb != null && b.GetInstanceID() < a.GetInstanceID()) continue;   // seen from b's side
                        bool trigger = a.isTrigger || b.isTrigger;
                        if (trigger && iter > 0) continue;
                        if (!trigger && !Dynamic(a.body) && !Dynamic(bb)) continue;
                        if (!Collide(a.shape, b.shape, out Manifold m)) continue;
                        if (trigger && m.depth <= 0f) continue;
                        Record(a, b, trigger, m);
                        if (!trigger && m.depth > 0f) pushed |= Resolve(a, b, bb, m);
                    }
                }
                if (!pushed) break;
            }
        }

        static void Record(Collider2D a, Collider2D b, bool trigger, Manifold m)
        {
            long key = PairKey(a, b);
            if (pairs.TryGetValue(key, out Pair pr) && pr.trigger != trigger)
            {
                AddMessages(switched, pr, "Exit");
                pairs.Remove(key);
                pr = null;
            }
            if (pr == null)
            {
                pr = new Pair { fresh = true, step = -1 };
                pairs[key] = pr;
            }
            if (pr.step == stepIndex) return;
            pr.step = stepIndex;
            pr.a = a; pr.b = b; pr.trigger = trigger; pr.m = m;
        }

        static float Friction(Collider2D c) { return c.sharedMaterial != null ? c.sharedMaterial.friction : 0.4f; }
        static float Bounce(Collider2D c) { return c.sharedMaterial != null ? c.sharedMaterial.bounciness : 0f; }

        /// <summary>Pushes the dynamic bodies apart along the normal (by inverse mass), removes the
        /// approaching speed (bouncing back by the larger bounciness, at most 1, so no bounce gives
        /// back more speed than came in), and applies friction.</summary>
        static bool Resolve(Collider2D ca, Collider2D cb, Rigidbody2D b, Manifold m)
        {
            Rigidbody2D a = ca.body;
            float ia = a.inverseMass, ib = b != null ? b.inverseMass : 0f, sum = ia + ib;
            if (sum <= 0f) return false;
            Vector2 n = m.n;
            float corr = m.depth - Slop;
            bool pushed = false;
            if (corr > 0f)
            {
                if (ia > 0f) MoveBody(a, b != null ? Held(a, n * (-corr * ia / sum)) : n * (-corr * ia / sum));
                if (ib > 0f) MoveBody(b, Held(b, n * (corr * ib / sum)));
                pushed = corr > 1e-4f;
            }
            Vector2 va = a.velocity, vb = b != null ? b.velocity : Vector2.zero;
            Vector2 rel = vb - va;
            float vn = Dot(rel, n);
            if (vn >= 0f) return pushed;
            float e = -vn > BounceThreshold ? Math.Min(1f, Math.Max(Bounce(ca), Bounce(cb))) : 0f;
            float jn = -vn / sum;
            va -= n * (jn * (1f + e) * ia);
            vb += n * (jn * (1f + e) * ib);
            rel = vb - va;
            Vector2 tan = rel - n * Dot(rel, n);
            float tl = tan.magnitude;
            if (tl > 1e-6f)
            {
                float mu = (float)Math.Sqrt(Math.Max(0f, Friction(ca) * Friction(cb)));
                float jt = Math.Min(tl / sum, mu * jn);
                Vector2 t = tan / tl;
                va += t * (jt * ia);
                vb -= t * (jt * ib);
            }
            if (ia > 0f) a.velocity = va;
            if (ib > 0f) b.velocity = vb;
            return pushed;
        }

        // ---------------- messages ----------------

        static void Send(Message msg)
        {
            if (msg.self.destroyed || !msg.exit && msg.other.destroyed) return;   // destroyed while messages went out
            object arg;
            if (msg.trigger) arg = msg.other;
            else
            {
                Rigidbody2D ob = msg.other.body != null && !msg.other.body.destroyed ? msg.other.body : null;
                var contacts = new ContactPoint2D[msg.exit ? 0 : Math.Max(1, msg.m.count)];
                for (int i = 0; i < contacts.Length; i++)
                    contacts[i] = new ContactPoint2D
                    {
                        m_Point = i == 0 ? msg.m.p0 : msg.m.p1,
                        m_Normal = -msg.m.n,   // from the other collider toward self
                    };
                arg = new Collision2D
                {
                    collider = msg.other,
                    gameObject = ob != null ? ob.gameObject : msg.other.gameObject,
                    contacts = contacts,
                };
            }
            GameObject own = msg.self.gameObject;
            Deliver(own, msg.name, arg);
            Rigidbody2D body = msg.self.body;
            if (body != null && !body.destroyed && body.gameObject != own) Deliver(body.gameObject, msg.name, arg);
        }

        static void Deliver(GameObject go, string name, object arg)
        {
            if (go == null || go.destroyed || !go.live) return;
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour && !c.destroyed) Engine.Call(c, name, arg);
        }

        /// <summary>Called by the engine when a component is destroyed.</summary>
        internal static void Forget(Component c)
        {
            if (c is Collider2D col)
            {
                Unregister(col);
                var ended = new List<Message>();
                foreach (KeyValuePair<long, Pair> kv in new List<KeyValuePair<long, Pair>>(pairs))
                {
                    Pair pr = kv.Value;
                    if (!ReferenceEquals(pr.a, col) && !ReferenceEquals(pr.b, col)) continue;
                    pairs.Remove(kv.Key);
                    var both = new List<Message>();
                    AddMessages(both, pr, "Exit");
                    foreach (Message m in both) if (!ReferenceEquals(m.self, col)) ended.Add(m);
                }
                foreach (Message m in ended) Send(m);
            }
            else if (c is Rigidbody2D rb)
            {
                bodies.Remove(rb);
                bodyVersion++;
            }
        }
    }
}
