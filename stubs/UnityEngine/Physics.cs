// Stand-in for the Unity engine: colliders as world-aligned boxes, rigidbodies, ray/sphere queries and contact messages.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    // World-aligned box.
    public struct Bounds {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 size => extents * 2f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public bool Contains(Vector3 p) => Math.Abs(p.x - center.x) <= extents.x && Math.Abs(p.y - center.y) <= extents.y && Math.Abs(p.z - center.z) <= extents.z;
        public bool Intersects(Bounds o) => Math.Abs(center.x - o.center.x) <= extents.x + o.extents.x
            && Math.Abs(center.y - o.center.y) <= extents.y + o.extents.y && Math.Abs(center.z - o.center.z) <= extents.z + o.extents.z;
        public Vector3 ClosestPoint(Vector3 p) => new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
    }

    public struct RaycastHit {
        public Collider collider;
        public Vector3 point, normal;
        public float distance;
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public abstract class Collider : Component {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public abstract Bounds bounds { get; }
        // Entry distance of a ray (dir normalized) into this shape grown by r; false if missed or the origin is inside.
        internal virtual bool Cast(Vector3 o, Vector3 dir, float r, out float t, out Vector3 normal) {
            Bounds b = bounds;
            b.extents += new Vector3(r, r, r);
            t = 0f; normal = Vector3.zero;
            if (b.Contains(o)) return false;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++) {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? dir.x : i == 1 ? dir.y : dir.z;
                float lo = i == 0 ? b.min.x : i == 1 ? b.min.y : b.min.z, hi = i == 0 ? b.max.x : i == 1 ? b.max.y : b.max.z;
                if (Math.Abs(di) < 1e-9f) { if (oi < lo || oi > hi) return false; continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin) { tmin = t1; normal = new Vector3(i == 0 ? -Math.Sign(di) : 0, i == 1 ? -Math.Sign(di) : 0, i == 2 ? -Math.Sign(di) : 0); }
                tmax = Math.Min(tmax, t2);
            }
            t = tmin;
            return tmin <= tmax && tmin >= 0f;
        }
        internal virtual float DistanceTo(Vector3 p) => (bounds.ClosestPoint(p) - p).magnitude;
        internal virtual Vector3 ClosestPoint(Vector3 p) => bounds.ClosestPoint(p);
    }

    public class BoxCollider : Collider {
        public Vector3 center = Vector3.zero, size = Vector3.one;
        public override Bounds bounds {
            get {
                Vector3 s = transform.lossyScale, e = Vector3.Scale(size, s) * 0.5f;
                // Rotation is ignored, so the box stays aligned with the world axes however its
                // transform turns, unlike Unity, where a BoxCollider rotates with its transform.
                // These bounds feed every cast, overlap and contact test in this stub.
                return new Bounds { center = transform.position + Vector3.Scale(center, s), extents = new Vector3(Math.Abs(e.x), Math.Abs(e.y), Math.Abs(e.z)) };
            }
        }
    }

    public class SphereCollider : Collider {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        internal Vector3 worldCenter => transform.position + Vector3.Scale(center, transform.lossyScale);
        internal float worldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        public override Bounds bounds { get { float r = worldRadius; return new Bounds { center = worldCenter, extents = new Vector3(r, r, r) }; } }
        internal override bool Cast(Vector3 o, Vector3 dir, float r, out float t, out Vector3 normal) {
            Vector3 c = worldCenter, oc = o - c;
            float R = worldRadius + r, b = Vector3.Dot(oc, dir), q = oc.sqrMagnitude - R * R, disc = b * b - q;
            t = -b - (float)Math.Sqrt(Math.Max(disc, 0f));
            normal = (o + dir * t - c).normalized;
            return q > 0f && disc >= 0f && t >= 0f;
        }
        internal override float DistanceTo(Vector3 p) => Math.Max(0f, (p - worldCenter).magnitude - worldRadius);
        internal override Vector3 ClosestPoint(Vector3 p) {
            Vector3 d = p - worldCenter;
            return d.magnitude <= worldRadius ? p : worldCenter + d.normalized * worldRadius;
        }
    }

    public class Rigidbody : Component {
        [NonSerialized] public Vector3 velocity, angularVelocity;
        public float mass = 1f, drag;
        public bool useGravity = true, isKinematic, detectCollisions = true;
        [NonSerialized] bool sleeping;
        [NonSerialized] internal Vector3 force, torque;
        public void Sleep() { sleeping = true; velocity = angularVelocity = force = torque = Vector3.zero; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() => sleeping;
        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force) {
            sleeping = false;
            if (mode == ForceMode.Force) force += f / mass;
            else if (mode == ForceMode.Acceleration) force += f;
            else velocity += mode == ForceMode.Impulse ? f / mass : f;
        }
        public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force) {
            sleeping = false;
            if (mode == ForceMode.Force) torque += t / mass;
            else if (mode == ForceMode.Acceleration) torque += t;
            else angularVelocity += mode == ForceMode.Impulse ? t / mass : t;
        }
    }

    public static class Physics {
        const float maxAngularVelocity = 7f;
        static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();
        static Physics() { Host.Resetting += () => touching.Clear(); }

        // Enabled colliders of active scene objects.
        static List<Collider> Colliders() {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Host.sceneObjects)
                if (go != null && go.activeInHierarchy)
                    foreach (Collider c in go.GetComponents<Collider>()) if (c.enabled) list.Add(c);
            return list;
        }
        // The project's layer collision matrix: pairs of layers that never touch.
        static readonly bool[,] ignoredLayers = new bool[32, 32];
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { ignoredLayers[layer1, layer2] = ignoredLayers[layer2, layer1] = ignore; }
        static bool InMask(Collider c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;

        static List<RaycastHit> Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask) {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return hits;
            foreach (Collider c in Colliders()) {
                if (!InMask(c, layerMask)) continue;
                if (c.Cast(origin, dir, radius, out float t, out Vector3 n)) {
                    if (t > maxDistance) continue;
                    Vector3 p = radius > 0f ? c.ClosestPoint(origin + dir * t) : origin + dir * t;
                    hits.Add(new RaycastHit { collider = c, point = p, normal = n, distance = t });
                } else if (radius > 0f && c.DistanceTo(origin) <= radius)
                    hits.Add(new RaycastHit { collider = c, point = c.ClosestPoint(origin), normal = -dir, distance = 0f });
            }
            // Hits come back sorted nearest first here, while Unity's RaycastAll and SphereCastAll
            // return them in no set order.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = ~0) =>
            Cast(origin, 0f, direction, distance, layerMask).ToArray();
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = ~0) =>
            Cast(origin, radius, direction, distance, layerMask).ToArray();
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = ~0) {
            List<RaycastHit> hits = Cast(start, 0f, end - start, (end - start).magnitude, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0) =>
            Colliders().FindAll(c => InMask(c, layerMask) && c.DistanceTo(position) <= radius).ToArray();

        // One physics frame: move bodies, push resting bodies out, then send enter/exit messages.
        internal static void Step(float dt) {
            List<Collider> all = Colliders();
            HashSet<Rigidbody> bodies = new HashSet<Rigidbody>();
            foreach (Collider c in all) { Rigidbody rb = c.attachedRigidbody; if (rb != null) bodies.Add(rb); }
            foreach (GameObject go in Host.sceneObjects)
                if (go != null && go.activeInHierarchy) foreach (Rigidbody rb in go.GetComponents<Rigidbody>()) bodies.Add(rb);
            foreach (Rigidbody rb in bodies) {
                if (rb.isKinematic || rb.IsSleeping()) { rb.force = rb.torque = Vector3.zero; continue; }
                // Gravity is fixed at this value here, while Unity takes it from Physics.gravity,
                // which this stub does not have.
                rb.velocity += (rb.force + (rb.useGravity ? new Vector3(0f, -9.81f, 0f) : Vector3.zero)) * dt;
                rb.velocity *= Mathf.Clamp01(1f - rb.drag * dt);
                rb.angularVelocity += rb.torque * dt;
                if (rb.angularVelocity.magnitude > maxAngularVelocity) rb.angularVelocity = rb.angularVelocity.normalized * maxAngularVelocity;
                rb.force = rb.torque = Vector3.zero;
                rb.transform.position += rb.velocity * dt;
                float w = rb.angularVelocity.magnitude;
                if (w > 0f) rb.transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, rb.angularVelocity) * rb.transform.rotation;
            }

            Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>();
            List<(Collider, Collider, bool)> entered = new List<(Collider, Collider, bool)>();
            for (int i = 0; i < all.Count; i++) {
                Collider a = all[i];
                Rigidbody ra = a.attachedRigidbody;
                if (ra != null && !ra.detectCollisions) continue;
                for (int j = i + 1; j < all.Count; j++) {
                    Collider b = all[j];
                    Rigidbody rb = b.attachedRigidbody;
                    if (ra == null && rb == null || ra == rb || rb != null && !rb.detectCollisions) continue;
                    if (ignoredLayers[a.gameObject.layer, b.gameObject.layer]) continue;
                    if (!a.bounds.Intersects(b.bounds)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger) {
                        if (!(ra != null && !ra.isKinematic) && !(rb != null && !rb.isKinematic)) continue;
                        Resolve(a, ra, b, rb);
                    }
                    var key = touching.ContainsKey((b, a)) ? (b, a) : (a, b);
                    now[key] = trigger;
                    if (!touching.ContainsKey(key)) entered.Add((a, b, trigger));
                }
            }
            var old = touching;
            touching = now;
            // The other party's Collider is the message argument even for OnCollisionEnter, where
            // Unity passes a Collision. No Stay messages are sent, and of the exit messages only
            // OnTriggerExit is sent, never OnCollisionExit.
            foreach (var e in entered) Send(e.Item3 ? "OnTriggerEnter" : "OnCollisionEnter", e.Item1, e.Item2);
            foreach (var kv in old)
                if (kv.Value && !now.ContainsKey(kv.Key) && kv.Key.Item1 != null && kv.Key.Item2 != null)
                    Send("OnTriggerExit", kv.Key.Item1, kv.Key.Item2);
        }

        static void Send(string message, Collider a, Collider b) {
            Notify(message, a, b);
            Notify(message, b, a);
        }
        static void Notify(string message, Collider self, Collider other) {
            if (self == null || other == null) return;
            self.gameObject.SendMessageToComponents(message, other);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) rb.gameObject.SendMessageToComponents(message, other);
        }

        // Push the dynamic body (or both, half each) out along the axis of least penetration.
        static void Resolve(Collider a, Rigidbody ra, Collider b, Rigidbody rb) {
            // Contacts only push bodies apart and cancel the velocity into the contact, with no
            // bounce, friction or spin, unlike Unity's solver. Two dynamic bodies always split the
            // push half each, whatever their masses.
            bool ma = ra != null && !ra.isKinematic, mb = rb != null && !rb.isKinematic;
            Bounds ba = a.bounds, bb = b.bounds;
            Vector3 d = ba.center - bb.center;
            Vector3 pen = ba.extents + bb.extents - new Vector3(Math.Abs(d.x), Math.Abs(d.y), Math.Abs(d.z));
            Vector3 axis = pen.x < pen.y && pen.x < pen.z ? new Vector3(d.x < 0 ? -1 : 1, 0, 0)
                : pen.y < pen.z ? new Vector3(0, d.y < 0 ? -1 : 1, 0) : new Vector3(0, 0, d.z < 0 ? -1 : 1);
            float depth = Math.Min(pen.x, Math.Min(pen.y, pen.z)), share = ma && mb ? 0.5f : 1f;
            if (ma) Push(ra, axis, depth * share);
            if (mb) Push(rb, -axis, depth * share);
        }
        static void Push(Rigidbody r, Vector3 axis, float depth) {
            r.transform.position += axis * depth;
            float into = Vector3.Dot(r.velocity, axis);
            if (into < 0f) r.velocity -= axis * into;
        }
    }
}
