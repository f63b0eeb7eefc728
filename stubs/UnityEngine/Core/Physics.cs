// Stand-in for Unity physics as the scripts use it: Collider/BoxCollider/MeshCollider world bounds, Rigidbody integration, trigger and collision messages from AABB overlaps, LayerMask names.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Collider : Component
    {
        [NonSerialized] internal Bounds cached;
        [NonSerialized] internal Rigidbody body;
        protected Vector3 m_Center, m_Size = Vector3.one;

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody
        {
            get { for (Transform t = transform; t != null; t = t.par) foreach (var c in t.go.comps) if (c is Rigidbody r) return r; return null; }
        }
        public Bounds bounds => enabled && gameObject.activeInHierarchy ? WorldBounds() : default;

        internal virtual Bounds WorldBounds()
        {
            transform.World(out Vector3 p, out Quaternion q, out Vector3 s);
            Vector3 h = Vector3.Scale(m_Size * 0.5f, s), c = p + q * Vector3.Scale(s, m_Center);
            if (q.x == 0f && q.y == 0f && q.z == 0f) return new Bounds(c, new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z)) * 2f);
            Vector3 ax = q * new Vector3(h.x, 0f, 0f), ay = q * new Vector3(0f, h.y, 0f), az = q * new Vector3(0f, 0f, h.z);
            var ext = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return new Bounds(c, ext * 2f);
        }

        internal override void Attached() => Physics.colliders.Add(this);
        internal override void Removed() => Physics.colliders.Remove(this);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }
    }

    /// <summary>Has no mesh: its box (center, size, settable by the host) stands for the mesh's bounds.</summary>
    public class MeshCollider : Collider
    {
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }
        public bool convex { get; set; }
    }

    public class Rigidbody : Component
    {
        [NonSerialized] Vector3 force, torque;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;

        public void AddForce(Vector3 f) => AddForce(f, ForceMode.Force);
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
        public void AddForce(Vector3 f, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: force += f / mass; break;
                case ForceMode.Acceleration: force += f; break;
                case ForceMode.Impulse: velocity += f / mass; break;
                default: velocity += f; break;
            }
        }
        public void AddTorque(Vector3 t) => AddTorque(t, ForceMode.Force);
        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddTorque(new Vector3(x, y, z), mode);
        public void AddTorque(Vector3 t, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                // Torque is divided by mass here, whereas Unity turns torque into angular
                // acceleration through the body's inertia tensor, so spin rates differ from
                // Unity's for the same torque.
                case ForceMode.Force: torque += t / mass; break;
                case ForceMode.Acceleration: torque += t; break;
                case ForceMode.Impulse: angularVelocity += t / mass; break;
                default: angularVelocity += t; break;
            }
        }

        internal void Integrate(float dt)
        {
            Vector3 v = velocity + force * dt + (useGravity ? Physics.gravity * dt : Vector3.zero);
            velocity = v * Math.Max(0f, 1f - drag * dt);
            angularVelocity = (angularVelocity + torque * dt) * Math.Max(0f, 1f - angularDrag * dt);
            force = torque = Vector3.zero;
            transform.position += velocity * dt;
            float w = angularVelocity.magnitude;
            if (w > 1e-6f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * transform.rotation;
        }

        internal override void Attached() => Physics.bodies.Add(this);
        internal override void Removed() => Physics.bodies.Remove(this);
    }

    /// <summary>
    /// Carries only the other collider, its Rigidbody and the relative velocity; unlike Unity's
    /// Collision, it has no contact points or impulse.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider?.gameObject;
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
    }

    public static class Physics
    {
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static Dictionary<long, (Collider a, Collider b, bool trigger)> pairs = new Dictionary<long, (Collider, Collider, bool)>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        /// <summary>Unity sends trigger messages only when one of the two colliders has a Rigidbody (kinematic counts); false sends them for any overlap.</summary>
        public static bool TriggersNeedRigidbody { get; set; } = true;

        internal static void Clear() { colliders.Clear(); bodies.Clear(); pairs.Clear(); gravity = new Vector3(0f, -9.81f, 0f); }

        static bool Live(Collider c) => !c.dead && c.enabled && c.gameObject.activeInHierarchy;

        /// <summary>
        /// Moves bodies and reports overlaps, but never pushes colliders apart: unlike Unity, whose
        /// solver resolves contacts, overlapping non-trigger colliders keep overlapping and only
        /// get OnCollision messages, and the overlap test uses world-aligned boxes rather than the
        /// colliders' own shapes.
        /// </summary>
        internal static void Simulate(float dt)
        {
            foreach (var b in bodies.ToArray()) if (!b.dead && !b.isKinematic && b.gameObject.activeInHierarchy) b.Integrate(dt);
            var act = new List<Collider>();
            int r = 0;
            foreach (var c in colliders)
                if (Live(c))
                {
                    c.cached = c.WorldBounds();
                    c.body = c.attachedRigidbody;
                    if (c.body != null || !TriggersNeedRigidbody) act.Insert(r++, c); else act.Add(c);
                }
            var now = new Dictionary<long, (Collider, Collider, bool)>();
            for (int i = 0; i < r; i++)
            {
                Collider a = act[i];
                Vector3 amin = a.cached.min, amax = a.cached.max;
                for (int j = i + 1; j < act.Count; j++)
                {
                    Collider b = act[j];
                    Vector3 bmin = b.cached.min, bmax = b.cached.max;
                    if (bmin.x > amax.x || bmax.x < amin.x || bmin.y > amax.y || bmax.y < amin.y || bmin.z > amax.z || bmax.z < amin.z || a.gameObject == b.gameObject) continue;
                    Rigidbody ra = a.body, rb = b.body;
                    if (ra != null && ra == rb) continue;
                    bool trig = a.isTrigger || b.isTrigger;
                    if (trig ? TriggersNeedRigidbody && ra == null && rb == null : (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
                    Collider x = a.GetInstanceID() < b.GetInstanceID() ? a : b, y = x == a ? b : a;
                    now[((long)x.GetInstanceID() << 32) | (uint)y.GetInstanceID()] = (x, y, trig);
                }
            }
            var old = pairs;
            pairs = now;
            foreach (var kv in now)
            {
                var (a, b, trig) = kv.Value;
                Pair(a, b, trig, old.ContainsKey(kv.Key) ? "Stay" : "Enter");
            }
            foreach (var kv in old)
                if (!now.ContainsKey(kv.Key) && Live(kv.Value.a) && Live(kv.Value.b)) Pair(kv.Value.a, kv.Value.b, kv.Value.trigger, "Exit");
        }

        static void Pair(Collider a, Collider b, bool trig, string phase)
        {
            Send(a, b, trig, phase);
            Send(b, a, trig, phase);
        }

        static void Send(Collider self, Collider other, bool trig, string phase)
        {
            if (self.dead || other.dead) return;
            string name = (trig ? "OnTrigger" : "OnCollision") + phase;
            object arg = other;
            if (!trig)
            {
                Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
                arg = new Collision { collider = other, rigidbody = ro, relativeVelocity = (ro != null ? ro.velocity : Vector3.zero) - (rs != null ? rs.velocity : Vector3.zero) };
            }
            Deliver(self.gameObject, name, arg);
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) Deliver(body.gameObject, name, arg);
        }

        static void Deliver(GameObject g, string name, object arg)
        {
            if (!g.activeInHierarchy) return;
            foreach (var c in g.comps.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.dead) continue;
                MethodInfo m = null;
                foreach (var x in Msgs.Named(c.GetType(), name)) { int n = x.GetParameters().Length; if (n <= 1 && (m == null || n == 1)) m = x; }
                if (m == null) continue;
                object r = EngineLoop.Call(m, mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is System.Collections.IEnumerator e) EngineLoop.StartCo(mb, e, null);
            }
        }
    }

    public struct LayerMask
    {
        /// <summary>
        /// Layer names are fixed in this table, unlike Unity, which reads them from the project's
        /// layer settings; an unknown or empty name gives -1 in both.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "Ground", "Ramp", "Throw", "Enemy", "Item" };
        public int value { get; set; }
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] : "";
        public static int GetMask(params string[] layerNames) { int m = 0; foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
    }
}
