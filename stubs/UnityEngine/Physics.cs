/*
 * Stand-in for Unity's physics, kept plain: no gravity and no ground. Rigidbodies integrate forces,
 * drag and spin each fixed step; colliders are world-aligned boxes; a new contact sends
 * OnTriggerEnter, or OnCollisionEnter after the body is put back where it was before the step.
 */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float maxAngularVelocity = 7, drag, angularDrag = 0.05f;
        internal Vector3 m_Force, m_Torque;

        /// <summary>A continuous force on a body of mass 1, applied in the next fixed step.</summary>
        public void AddForce(Vector3 force) { m_Force += force; }
        public void AddTorque(Vector3 torque) { m_Torque += torque; }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        internal abstract Vector3 HalfExtents { get; }
        internal abstract Vector3 LocalCenter { get; }
        internal Vector3 Center { get { return transform.TransformPoint(LocalCenter); } }
        internal bool Live { get { return enabled && !m_Destroyed && gameObject.activeInHierarchy; } }
        internal bool Overlaps(Collider o)
        {
            Vector3 d = Center - o.Center, h = HalfExtents + o.HalfExtents;
            return Mathf.Abs(d.x) < h.x && Mathf.Abs(d.y) < h.y && Mathf.Abs(d.z) < h.z;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 HalfExtents
        {
            get { var s = Vector3.Scale(transform.lossyScale, size) * 0.5f; return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 HalfExtents
        {
            // A sphere is tested as a cube whose side is twice the scaled radius, so objects near
            // its corners count as touching, unlike Unity's round sphere collider.
            get { var s = transform.lossyScale; return Vector3.one * radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> s_Contacts = new HashSet<(Collider, Collider)>();

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = -1)
        {
            foreach (var c in Engine.Live<Collider>())
            {
                if (!c.enabled || ((1 << c.gameObject.layer) & layerMask) == 0) continue;
                Vector3 d = position - c.Center, h = c.HalfExtents, q = Vector3.zero;
                for (int i = 0; i < 3; i++) q[i] = Mathf.Max(Mathf.Abs(d[i]) - h[i], 0);
                if (q.sqrMagnitude <= radius * radius) return true;
            }
            return false;
        }

        internal static void Step(float dt)
        {
            var colliders = Engine.Live<Collider>().Where(c => c.enabled).ToList();
            s_Contacts.RemoveWhere(p => !p.Item1.Live || !p.Item2.Live);
            foreach (var body in Engine.Live<Rigidbody>())
            {
                if (body.m_Destroyed) continue;
                body.velocity = (body.velocity + body.m_Force * dt) * Mathf.Max(0, 1 - body.drag * dt);
                var w = (body.angularVelocity + body.m_Torque * dt) * Mathf.Max(0, 1 - body.angularDrag * dt);
                body.angularVelocity = w.magnitude > body.maxAngularVelocity ? w.normalized * body.maxAngularVelocity : w;
                body.m_Force = body.m_Torque = Vector3.zero;
                var t = body.transform;
                Vector3 before = t.position;
                t.position = before + body.velocity * dt;
                if (body.angularVelocity.sqrMagnitude > 0)
                    t.rotation = Quaternion.AngleAxis(body.angularVelocity.magnitude * dt * Mathf.Rad2Deg, body.angularVelocity) * t.rotation;

                foreach (var c in colliders.Where(x => x.Live && x.attachedRigidbody == body).ToList())
                    foreach (var o in colliders.Where(x => x.Live && x.attachedRigidbody != body).ToList())
                    {
                        var key = c.GetInstanceID() < o.GetInstanceID() ? (c, o) : (o, c);
                        if (!c.Live || !o.Live || !c.Overlaps(o)) { s_Contacts.Remove(key); continue; }
                        if (s_Contacts.Contains(key)) continue;
                        if (c.isTrigger || o.isTrigger)
                        {
                            // Triggers here get only OnTriggerEnter, where Unity also sends
                            // OnTriggerStay and OnTriggerExit.
                            s_Contacts.Add(key);
                            Notify(c, "OnTriggerEnter", o);
                            Notify(o, "OnTriggerEnter", c);
                        }
                        else
                        {
                            // No contact is recorded for a solid hit, so OnCollisionEnter is sent
                            // again on each later step in which the pair overlaps and no Stay or
                            // Exit message follows, where Unity sends Enter once, then
                            // OnCollisionStay and OnCollisionExit.
                            t.position = before;
                            body.velocity = Vector3.zero;
                            Notify(c, "OnCollisionEnter", new Collision { collider = o, rigidbody = o.attachedRigidbody });
                            Notify(o, "OnCollisionEnter", new Collision { collider = c, rigidbody = body });
                        }
                    }
            }
        }

        /// <summary>Sends to the collider's object and, if another, to its rigidbody's object.</summary>
        static void Notify(Collider self, string message, object arg)
        {
            var targets = new List<GameObject> { self.gameObject };
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (var go in targets)
                foreach (var mb in go.GetComponents<MonoBehaviour>())
                    if (go.activeInHierarchy && !mb.m_Destroyed) Engine.Send(mb, message, arg);
        }
    }

    public struct LayerMask
    {
        /// <summary>
        /// A fixed table of layer names here, where Unity reads them from the project's tag and
        /// layer settings.
        /// </summary>
        static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }, { "Ice", 8 },
        };
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static int NameToLayer(string layerName) { int l; return s_Layers.TryGetValue(layerName, out l) ? l : -1; }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }
}
