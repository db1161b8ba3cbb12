// Stand-in for Unity's engine: 3D colliders (Collider, BoxCollider) and their trigger messages, and the sending of contact messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Collider in the shape of a box of one unit, unless a shape below says otherwise.
    public partial class Collider : Component
    {
        public Collider() { Colliders3D.Register(this); }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual Vector3 LocalSize => Vector3.one;

        // World bounds: the box's corners through the transform (rotation and scale).
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 c = LocalCenter, h = LocalSize * 0.5f;
                var b = new Bounds(t.TransformPoint(c - h), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(t.TransformPoint(c + new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z)));
                return b;
            }
        }

        internal bool Live => !destroyed && go != null && !go.isAsset && !go.destroyed && enabled && go.activeInHierarchy;
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => size;
    }

    // Each fixed step: OnTriggerEnter/Stay/Exit(Collider) between overlapping colliders when either is a trigger.
    // The project has no 3D Rigidbody, so unlike Unity no body is asked for.
    internal static class Colliders3D
    {
        static readonly List<Collider> colliders = new List<Collider>();
        static Dictionary<(int, int), (Collider a, Collider b)> touching = new Dictionary<(int, int), (Collider, Collider)>();

        static Colliders3D() => EngineHost.FixedStepped += Simulate;

        internal static void Register(Collider c) => colliders.Add(c);

        static void Simulate(float dt)
        {
            Collider[] live = colliders.Where(c => c.Live).ToArray();
            var now = new Dictionary<(int, int), (Collider a, Collider b)>();
            var events = new List<(Collider a, Collider b, string phase)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (a.go == b.go || !(a.isTrigger || b.isTrigger) || !a.bounds.Intersects(b.bounds)) continue;
                    int x = a.GetInstanceID(), y = b.GetInstanceID();
                    var key = x < y ? (x, y) : (y, x);
                    if (x > y) (a, b) = (b, a);
                    now[key] = (a, b);
                    events.Add((a, b, touching.ContainsKey(key) ? "Stay" : "Enter"));
                }
            foreach (var pair in touching)
                if (!now.ContainsKey(pair.Key)) events.Add((pair.Value.a, pair.Value.b, "Exit"));
            touching = now;
            colliders.RemoveAll(c => c.destroyed);

            foreach (var (a, b, phase) in events)
            {
                ContactMessages.Send(a.go, "OnTrigger" + phase, b);
                ContactMessages.Send(b.go, "OnTrigger" + phase, a);
            }
        }
    }

    internal static class ContactMessages
    {
        // Like Unity, physics (and visibility) messages reach disabled MonoBehaviours too (not destroyed ones).
        internal static void Send(GameObject target, string message, params object[] args)
        {
            if (target == null || target.destroyed) return;
            foreach (Component c in target.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) EngineHost.SendMessage(mb, message, args);
        }
    }
}
