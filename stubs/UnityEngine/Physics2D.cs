// Stand-in for Unity's engine: 2D physics (Rigidbody2D, Collider2D shapes, Collision2D, Physics2D step, overlap queries and contact messages).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public partial class Rigidbody2D : Component
    {
        Vector2 linear;
        float angular;
        RigidbodyType2D type = RigidbodyType2D.Dynamic;
        bool sleeping;
        [NonSerialized] internal Vector2 pendingForce;
        [NonSerialized] internal float pendingTorque;

        public Rigidbody2D() { Physics2D.Register(this); }

        public float mass { get; set; } = 1f;
        public float gravityScale { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool freezeRotation { get; set; }
        public bool simulated { get; set; } = true;

        public RigidbodyType2D bodyType
        {
            get => type;
            set
            {
                type = value;
                if (value == RigidbodyType2D.Static) { linear = Vector2.zero; angular = 0; pendingForce = Vector2.zero; pendingTorque = 0; }
                else sleeping = false;
            }
        }

        // Like Box2D: a static body never moves; a non-zero velocity wakes a sleeping body.
        public Vector2 velocity
        {
            get => linear;
            set
            {
                if (type == RigidbodyType2D.Static) return;
                if (value.sqrMagnitude > 0) sleeping = false;
                linear = value;
            }
        }

        public float angularVelocity
        {
            get => angular;
            set
            {
                if (type == RigidbodyType2D.Static) return;
                if (value != 0) sleeping = false;
                angular = value;
            }
        }

        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (type != RigidbodyType2D.Dynamic) return;
            sleeping = false;
            if (mode == ForceMode2D.Impulse) linear += force / Mass;
            else pendingForce += force;
        }

        // The force in the body's local axes: turned by the object's rotation.
        public void AddRelativeForce(Vector2 relativeForce) => AddRelativeForce(relativeForce, ForceMode2D.Force);
        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode) => AddForce((Vector2)(transform.rotation * (Vector3)relativeForce), mode);

        // Like Box2D: going to sleep clears the velocities and pending forces.
        public void Sleep()
        {
            sleeping = true;
            linear = Vector2.zero; angular = 0; pendingForce = Vector2.zero; pendingTorque = 0;
        }
        public void WakeUp() { if (type != RigidbodyType2D.Static) sleeping = false; }
        public bool IsSleeping() => sleeping || type == RigidbodyType2D.Static;

        float Mass => mass > 0 ? mass : 1f;

        internal bool Live => !destroyed && go != null && !go.isAsset && !go.destroyed && go.activeInHierarchy;

        internal void Integrate(float dt, Vector2 gravity)
        {
            if (!simulated || type == RigidbodyType2D.Static || sleeping) return;
            if (type == RigidbodyType2D.Dynamic)
            {
                linear += (gravity * gravityScale + pendingForce / Mass) * dt;
                angular += pendingTorque / Mass * dt;
                linear *= 1f / (1f + dt * Math.Max(0f, drag));
                angular *= 1f / (1f + dt * Math.Max(0f, angularDrag));
            }
            pendingForce = Vector2.zero; pendingTorque = 0;
            if (freezeRotation) angular = 0;
            Transform t = transform;
            t.position += (Vector3)(linear * dt);
            if (angular != 0) t.rotation = Quaternion.Euler(0, 0, angular * dt) * t.rotation;
        }
    }

    // Collider2D in the shape of a box of one unit (at offset), unless a shape below says otherwise.
    public partial class Collider2D : Behaviour
    {
        public Collider2D() { Physics2D.Register(this); }

        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var body = (Rigidbody2D)t.gameObject.GetComponent(typeof(Rigidbody2D));
                    if (body != null) return body;
                }
                return null;
            }
        }

        internal virtual Vector2 LocalSize => Vector2.one;
        internal virtual bool IsCircle => false;

        // World bounds: the box's corners through the transform (rotation and scale), flat in z.
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                if (IsCircle)
                {
                    Vector3 c = t.TransformPoint(offset);
                    float r = WorldRadius;
                    return new Bounds(c, new Vector3(2 * r, 2 * r, 0));
                }
                Vector2 h = LocalSize * 0.5f;
                return Physics2D.Box(t, offset, h);
            }
        }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return (this is CircleCollider2D cc ? cc.radius : 0.5f) * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        internal bool Live => !destroyed && go != null && !go.isAsset && !go.destroyed && enabled && go.activeInHierarchy;
    }

    public partial class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 LocalSize => size;
    }

    public partial class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override bool IsCircle => true;
    }

    // What one side of a contact is told about the other side.
    public partial class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public Rigidbody2D otherRigidbody { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider?.gameObject;
    }

    public static partial class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;

        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;

        static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        // Pairs touching after the last step, by the colliders' instance ids (low id first).
        static Dictionary<(int, int), Contact> contacts = new Dictionary<(int, int), Contact>();

        sealed class Contact
        {
            public Collider2D a, b;
            public bool trigger;
        }

        static Physics2D() => EngineHost.FixedStepped += Simulate;

        internal static void Register(Rigidbody2D body) => bodies.Add(body);
        internal static void Register(Collider2D collider) => colliders.Add(collider);

        // The layer collision matrix (all layers collide until the host says otherwise).
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            var key = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignoredLayers.Add(key); else ignoredLayers.Remove(key);
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignoredLayers.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));

        // ---------- queries ----------
        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask)
        {
            int count = 0;
            foreach (Collider2D c in colliders.ToArray())
            {
                if (count >= results.Length) break;
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && !queriesHitTriggers) continue;
                if (!BodySimulated(c)) continue;
                if (ShapeOverlapsCircle(c, point, radius)) results[count++] = c;
            }
            return count;
        }

        // ---------- shapes ----------
        internal static Bounds Box(Transform t, Vector2 offset, Vector2 half)
        {
            Vector3 p0 = t.TransformPoint(new Vector3(offset.x - half.x, offset.y - half.y, 0));
            var b = new Bounds(p0, Vector3.zero);
            b.Encapsulate(t.TransformPoint(new Vector3(offset.x + half.x, offset.y - half.y, 0)));
            b.Encapsulate(t.TransformPoint(new Vector3(offset.x - half.x, offset.y + half.y, 0)));
            b.Encapsulate(t.TransformPoint(new Vector3(offset.x + half.x, offset.y + half.y, 0)));
            Vector3 c = b.center; c.z = t.position.z;
            Vector3 s = b.size; s.z = 0;
            return new Bounds(c, s);
        }

        internal static bool ShapeOverlapsCircle(Collider2D c, Vector2 point, float radius)
        {
            Bounds b = c.bounds;
            if (c.IsCircle)
            {
                float r = c.WorldRadius + radius;
                return ((Vector2)b.center - point).sqrMagnitude <= r * r;
            }
            // Boxes are tested here by their world bounds, which are axis-aligned, so a rotated
            // box reaches out to the corners of its bounding box. Unity tests the rotated box
            // itself.
            Vector2 closest = new Vector2(Mathf.Clamp(point.x, b.min.x, b.max.x), Mathf.Clamp(point.y, b.min.y, b.max.y));
            return (closest - point).sqrMagnitude <= radius * radius;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a.IsCircle) return b.IsCircle ? CirclesOverlap(a, b) : CircleBoxOverlap(a, b);
            if (b.IsCircle) return CircleBoxOverlap(b, a);
            // Two boxes count as overlapping when their axis-aligned world bounds overlap, so a
            // rotated box can report contacts that its real shape would not make in Unity. The
            // comparisons are strict, so bounds that only share an edge do not overlap.
            Bounds x = a.bounds, y = b.bounds;
            return x.min.x < y.max.x && x.max.x > y.min.x && x.min.y < y.max.y && x.max.y > y.min.y;
        }

        static bool CirclesOverlap(Collider2D a, Collider2D b)
        {
            float r = a.WorldRadius + b.WorldRadius;
            return ((Vector2)a.bounds.center - (Vector2)b.bounds.center).sqrMagnitude < r * r;
        }

        static bool CircleBoxOverlap(Collider2D circle, Collider2D box)
        {
            Vector2 p = circle.bounds.center;
            float r = circle.WorldRadius;
            // The circle is tested against the box's axis-aligned world bounds, not the rotated
            // box. For example, a box turned 45 degrees is treated as the larger square around it.
            Bounds b = box.bounds;
            Vector2 closest = new Vector2(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y));
            return (closest - p).sqrMagnitude < r * r;
        }

        static bool BodySimulated(Collider2D c)
        {
            Rigidbody2D body = c.attachedRigidbody;
            return body == null || body.simulated;
        }

        // ---------- the step ----------
        static void Simulate(float dt)
        {
            bodies.RemoveAll(b => b.destroyed);

            foreach (Rigidbody2D body in bodies.ToArray())
                if (body.Live) body.Integrate(dt, gravity);

            Collider2D[] live = colliders.Where(c => c.Live && BodySimulated(c)).ToArray();
            Rigidbody2D[] owners = live.Select(c => c.attachedRigidbody).ToArray();
            var now = new Dictionary<(int, int), Contact>();
            var events = new List<(Contact contact, string phase)>();

            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    Rigidbody2D ra = owners[i], rb = owners[j];
                    if (ra != null && ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!Interacts(ra, rb, trigger)) continue;
                    if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    var key = Key(a, b);
                    contacts.TryGetValue(key, out Contact before);
                    // Bodies that all sleep keep their contacts as they were (as Box2D does).
                    if (Asleep(ra) && Asleep(rb))
                    {
                        if (before != null) now[key] = before;
                        continue;
                    }
                    // An overlap here only leads to messages. Bodies are never pushed apart or
                    // bounced, so two dynamic, non-trigger colliders pass through each other,
                    // unlike Unity, whose solver keeps them from sinking in. Integrate moves each
                    // body by its velocity alone.
                    if (!Overlap(a, b)) continue;
                    if (before != null && before.trigger == trigger) { now[key] = before; events.Add((before, "Stay")); }
                    else
                    {
                        if (before != null) events.Add((before, "Exit"));
                        var contact = a.GetInstanceID() < b.GetInstanceID() ? new Contact { a = a, b = b, trigger = trigger } : new Contact { a = b, b = a, trigger = trigger };
                        now[key] = contact;
                        events.Add((contact, "Enter"));
                    }
                }

            foreach (var pair in contacts)
                if (!now.ContainsKey(pair.Key)) events.Add((pair.Value, "Exit"));
            contacts = now;
            colliders.RemoveAll(c => c.destroyed);

            foreach (var (contact, phase) in events) Dispatch(contact, phase);
        }

        static (int, int) Key(Collider2D a, Collider2D b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }

        static bool Asleep(Rigidbody2D body) => body == null || body.IsSleeping();

        // Unity's rules: a trigger needs one body that is not static; a collision needs one dynamic body.
        static bool Interacts(Rigidbody2D ra, Rigidbody2D rb, bool trigger)
        {
            RigidbodyType2D ta = ra == null ? RigidbodyType2D.Static : ra.bodyType;
            RigidbodyType2D tb = rb == null ? RigidbodyType2D.Static : rb.bodyType;
            if (trigger) return ta != RigidbodyType2D.Static || tb != RigidbodyType2D.Static;
            return ta == RigidbodyType2D.Dynamic || tb == RigidbodyType2D.Dynamic;
        }

        static void Dispatch(Contact contact, string phase)
        {
            if (contact.trigger)
            {
                Tell(contact.a, "OnTrigger" + phase + "2D", contact.b);
                Tell(contact.b, "OnTrigger" + phase + "2D", contact.a);
            }
            else
            {
                Tell(contact.a, "OnCollision" + phase + "2D", About(contact.b, contact.a));
                Tell(contact.b, "OnCollision" + phase + "2D", About(contact.a, contact.b));
            }
        }

        static Collision2D About(Collider2D other, Collider2D self)
        {
            Rigidbody2D ro = other.destroyed ? null : other.attachedRigidbody;
            Rigidbody2D rs = self.destroyed ? null : self.attachedRigidbody;
            return new Collision2D
            {
                collider = other, otherCollider = self, rigidbody = ro, otherRigidbody = rs,
                relativeVelocity = (ro != null ? ro.velocity : Vector2.zero) - (rs != null ? rs.velocity : Vector2.zero),
            };
        }

        // The message goes to the collider's object, and to its body's object when that is another one.
        static void Tell(Collider2D receiver, string message, object arg)
        {
            if (receiver.go == null || receiver.go.destroyed) return;
            Rigidbody2D body = receiver.destroyed ? null : receiver.attachedRigidbody;
            ContactMessages.Send(receiver.go, message, arg);
            if (body != null && body.go != receiver.go) ContactMessages.Send(body.go, message, arg);
        }
    }
}
