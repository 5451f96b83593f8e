// Stand-in for the Unity engine: physics and audio (plain: bounds tests, no simulation).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get; set; }

        // World-space box of the collider (an AABB of its transformed local shape).
        public Bounds bounds { get { return WorldBounds(); } }
        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            if (!IsLive) return false;
            return Physics.Test(this, ray.origin, ray.direction, maxDistance, out hitInfo);
        }

        internal bool IsLive { get { return this != null && m_Enabled && gameObject.activeInHierarchy; } }

        // Unity's attachedRigidbody: the closest Rigidbody on this object or its parents.
        internal Rigidbody Body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal static Bounds BoxToWorld(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 h = size * 0.5f;
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = t.TransformPoint(center + new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z));
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
            Bounds b = new Bounds();
            b.SetMinMax(min, max);
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        Vector3 m_Center, m_Size = Vector3.one;
        bool m_Fitted;

        public Vector3 center { get { Fit(); return m_Center; } set { Fit(); m_Center = value; } }
        public Vector3 size { get { Fit(); return m_Size; } set { Fit(); m_Size = value; } }

        // Unity fits a new box to the object's mesh when it is added; done here on first use.
        void Fit()
        {
            if (m_Fitted || gameObject == null) return;
            m_Fitted = true;
            MeshFilter mf = GetComponent<MeshFilter>();
            Mesh mesh = mf != null ? mf.sharedMesh : null;
            if (mesh != null) { m_Center = mesh.bounds.center; m_Size = mesh.bounds.size; }
        }

        internal override Bounds WorldBounds() { return BoxToWorld(transform, center, size); }
    }

    public class MeshCollider : Collider
    {
        Mesh m_Mesh;
        bool m_Fitted;

        // Unity takes the MeshFilter's mesh when the collider is added; done here on first use.
        public Mesh sharedMesh
        {
            get
            {
                if (!m_Fitted && gameObject != null)
                {
                    m_Fitted = true;
                    MeshFilter mf = GetComponent<MeshFilter>();
                    if (m_Mesh == null && mf != null) m_Mesh = mf.sharedMesh;
                }
                return m_Mesh;
            }
            set { m_Fitted = true; m_Mesh = value; }
        }
        public bool convex { get; set; }

        internal override Bounds WorldBounds()
        {
            Mesh m = sharedMesh;
            if (m == null) return base.WorldBounds();
            Bounds mb = m.bounds;
            return BoxToWorld(transform, mb.center, mb.size);
        }
    }

    public enum CollisionFlags { None = 0, Below = 4 }

    public class CharacterController : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public Vector3 center { get; set; }
        public float slopeLimit { get; set; } = 45f;
        public float stepOffset { get; set; } = 0.3f;
        public bool detectCollisions { get; set; } = true;

        // The capsule stays upright whatever the rotation; its box is scaled as Unity scales it.
        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z));
            float h = Mathf.Max(height * Mathf.Abs(s.y) * 0.5f, r);
            return new Bounds(transform.TransformPoint(center), new Vector3(r, h, r) * 2f);
        }

        // Moves the transform by the motion. No sideways collision; while detectCollisions is on,
        // a downward move stops on the first solid collider below (and climbs up to stepOffset),
        // so gravity-driven walking stays on the floor.
        public CollisionFlags Move(Vector3 motion)
        {
            Transform t = transform;
            t.position += new Vector3(motion.x, 0f, motion.z);
            if (motion.y < 0f && detectCollisions && IsLive)
            {
                Bounds b = WorldBounds();
                float reach = Mathf.Max(stepOffset, 0f);
                Vector3 origin = new Vector3(b.center.x, b.min.y + reach, b.center.z);
                RaycastHit hit;
                if (Physics.Cast(origin, Vector3.down, Vector3.zero, reach - motion.y, ~0, gameObject, out hit))
                {
                    t.position += new Vector3(0f, hit.point.y - b.min.y, 0f);
                    return CollisionFlags.Below;
                }
            }
            t.position += new Vector3(0f, motion.y, 0f);
            return CollisionFlags.None;
        }
    }

    [Flags]
    public enum RigidbodyConstraints { FreezePositionY = 4, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64 }

    // State only: nothing is simulated. It marks its colliders as moving bodies for triggers.
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
    }

    public struct RaycastHit
    {
        internal Vector3 m_Point, m_Normal;
        internal float m_Distance;
        internal Collider m_Collider;

        public Vector3 point { get { return m_Point; } }
        public Vector3 normal { get { return m_Normal; } }
        public float distance { get { return m_Distance; } }
        public Collider collider { get { return m_Collider; } }
        // As in Unity: the Rigidbody's transform when the collider belongs to one.
        public Transform transform
        {
            get
            {
                if (m_Collider == null) return null;
                Rigidbody rb = m_Collider.Body;
                return rb != null ? rb.transform : m_Collider.transform;
            }
        }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, Vector3.zero, maxDistance, layerMask, null, out hitInfo);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray.origin, ray.direction, Vector3.zero, maxDistance, layerMask, null, out hitInfo);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Live(layerMask))
                if (Test(c, origin, direction, maxDistance, out RaycastHit h)) hits.Add(h);
            hits.Sort((a, b) => a.m_Distance.CompareTo(b.m_Distance));
            return hits.ToArray();
        }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask);
        }

        // The capsule is swept as its box (the two end spheres' AABB).
        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector3 min = Vector3.Min(point1, point2) - Vector3.one * radius, max = Vector3.Max(point1, point2) + Vector3.one * radius;
            return Cast((min + max) * 0.5f, direction, (max - min) * 0.5f, maxDistance, layerMask, null, out _);
        }

        static List<Collider> Live(int layerMask)
        {
            var list = new List<Collider>();
            foreach (Collider c in Engine.ActiveComponents<Collider>())
                if (c.IsLive && (layerMask & (1 << c.gameObject.layer)) != 0) list.Add(c);
            return list;
        }

        // Closest hit of a box of half-size `extents` swept from origin (a ray when extents is zero).
        // `skip` leaves out that GameObject's colliders and all triggers (the CharacterController's ground test).
        internal static bool Cast(Vector3 origin, Vector3 direction, Vector3 extents, float maxDistance, int layerMask, GameObject skip, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (Collider c in Live(layerMask))
            {
                if (skip != null && (c.isTrigger || c.gameObject == skip)) continue;
                if (Test(c, origin, direction, maxDistance, extents, out RaycastHit h) && (!found || h.m_Distance < hitInfo.m_Distance))
                {
                    hitInfo = h;
                    found = true;
                }
            }
            return found;
        }

        internal static bool Test(Collider c, Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
        {
            return Test(c, origin, direction, maxDistance, Vector3.zero, out hit);
        }

        // Slab test against the collider's world box grown by `extents`. As in Unity, a ray that
        // starts inside the box does not hit it.
        static bool Test(Collider c, Vector3 origin, Vector3 direction, float maxDistance, Vector3 extents, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Vector3 d = direction.normalized;
            if (d == Vector3.zero) return false;
            Bounds b = c.WorldBounds();
            Vector3 min = b.min - extents, max = b.max + extents;
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float o = origin[i], di = d[i];
                if (Math.Abs(di) < 1e-9f)
                {
                    if (o < min[i] || o > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o) / di, t2 = (max[i] - o) / di;
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                if (t1 > tNear) { tNear = t1; axis = i; }
                if (t2 < tFar) tFar = t2;
            }
            if (axis < 0 || tNear > tFar || tNear < 0f || tNear > maxDistance) return false;
            Vector3 n = Vector3.zero;
            n[axis] = d[axis] > 0f ? -1f : 1f;
            hit.m_Point = origin + d * tNear;
            hit.m_Normal = n;
            hit.m_Distance = tNear;
            hit.m_Collider = c;
            return true;
        }

        // ---- triggers ----
        sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) x, (Collider, Collider) y)
            {
                return (ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2)) || (ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1));
            }
            public int GetHashCode((Collider, Collider) p) { return RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2); }
        }
        static readonly PairComparer s_Cmp = new PairComparer();
        static List<(Collider, Collider)> s_Touching = new List<(Collider, Collider)>();

        // Called by the player loop once a frame after FixedUpdate. A pair reports when one side is a
        // trigger and one side moves (a CharacterController or a collider of a Rigidbody), as in
        // Unity: OnTriggerEnter on the first frame of overlap, OnTriggerStay on later ones,
        // OnTriggerExit when it ends; a destroyed or disabled side ends it silently.
        internal static void StepTriggers()
        {
            List<Collider> cols = Live(~0);
            int n = cols.Count;
            var boxes = new Bounds?[n];
            var bodies = new Rigidbody[n];
            var moving = new bool[n];
            for (int i = 0; i < n; i++)
            {
                bodies[i] = cols[i].Body;
                moving[i] = bodies[i] != null || cols[i] is CharacterController;
            }
            var now = new List<(Collider, Collider)>();
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++)
                {
                    if (!(cols[i].isTrigger || cols[j].isTrigger) || !(moving[i] || moving[j])) continue;
                    if (cols[i].gameObject == cols[j].gameObject || (bodies[i] != null && ReferenceEquals(bodies[i], bodies[j]))) continue;
                    boxes[i] ??= cols[i].WorldBounds();
                    boxes[j] ??= cols[j].WorldBounds();
                    if (Overlap(boxes[i].Value, boxes[j].Value)) now.Add((cols[i], cols[j]));
                }
            var before = new HashSet<(Collider, Collider)>(s_Touching, s_Cmp);
            var after = new HashSet<(Collider, Collider)>(now, s_Cmp);
            List<(Collider, Collider)> old = s_Touching;
            s_Touching = now;
            foreach (var p in old)
                if (!after.Contains(p) && p.Item1 != null && p.Item2 != null && p.Item1.IsLive && p.Item2.IsLive) Send(p, "OnTriggerExit");
            foreach (var p in now)
                Send(p, before.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
        }

        static void Send((Collider, Collider) p, string message)
        {
            Send(p.Item1, p.Item2, message);
            Send(p.Item2, p.Item1, message);
        }

        // To the collider's GameObject, and to its Rigidbody's GameObject when that is another one.
        static void Send(Collider self, Collider other, string message)
        {
            if (self == null || other == null) return;
            GameObject go = self.gameObject;
            go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            if (self == null) return;
            Rigidbody rb = self.Body;
            if (rb != null && rb.gameObject != go) rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }
    }

    // State only: no sound. A source plays from Play (with a clip) until Stop or Pause.
    public class AudioSource : Behaviour
    {
        bool m_Playing;
        float m_End;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        // A clip that does not loop stops at its end.
        public bool isPlaying { get { return m_Playing && clip != null && (loop || Time.time < m_End); } }
        public void Play() { m_Playing = clip != null; m_End = Time.time + (clip != null ? clip.length : 0f); }
        public void Stop() { m_Playing = false; }
        public void Pause() { m_Playing = false; }
    }

    public class AudioClip : Object { public float length { get; internal set; } = 1f; }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
