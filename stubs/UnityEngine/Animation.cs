// Stand-in for Unity's engine: Animator (parameters, current state, triggers) and the animation events a scene's clips would send.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial struct AnimatorStateInfo
    {
        public int shortNameHash { get; internal set; }
    }

    // Nothing moves: the Animator keeps its parameters and a current state. Each frame, after Update (as Unity's
    // animator update), while its object is active and it is enabled, a pending Play enters that state, then each
    // set trigger is consumed: it enters the state of the same name. Entering a state drops the events still
    // pending from the state before; then the events the host declared with AddEvent for that state and that
    // trigger start counting down (scaled time times speed) and send their message to the MonoBehaviours on the
    // object, as a clip's animation events would.
    // Deactivating the object resets the Animator (parameters cleared, back to the default state), as in Unity.
    public sealed partial class Animator : Behaviour
    {
        [Serializable] internal sealed class HostEvent { public string key; public float delay; public string message; }

        static readonly List<Animator> all = new List<Animator>();

        static Animator()
        {
            EngineHost.Updated += (scaled, unscaled) => { foreach (Animator a in all.ToArray()) a.Tick(scaled); };
        }

        public Animator() { all.Add(this); }

        // What the scene's controller and clips hold (set by the host, copied by Instantiate).
        [SerializeField] List<HostEvent> m_Events = new List<HostEvent>();
        [SerializeField] string m_DefaultState = "";
        [SerializeField] float m_Speed = 1f;

        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] readonly List<string> triggers = new List<string>();
        [NonSerialized] readonly List<(string message, float left)> pending = new List<(string, float)>();
        [NonSerialized] string state, pendingPlay;
        [NonSerialized] bool wasActive;

        // ---------- for the host: what the scene's AnimatorController and clips would hold ----------

        // For the host: when `triggerOrState` is set (a trigger) or entered (a state), `message` is sent to the
        // MonoBehaviours on this object `delay` seconds later (an animation event on the clip).
        public void AddEvent(string triggerOrState, float delay, string message) =>
            m_Events.Add(new HostEvent { key = triggerOrState, delay = delay, message = message });

        // For the host: the state the Animator is in when its object becomes active.
        public void SetDefaultState(string state) => m_DefaultState = state ?? "";

        // ---------- Unity's API ----------

        public float speed { get => m_Speed; set => m_Speed = value; }

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { shortNameHash = StringToHash(Ready() ? state ?? m_DefaultState : m_DefaultState) };

        // As in Unity, parameters of an Animator whose object is inactive are not kept.
        public void SetTrigger(string name) { if (Ready() && !triggers.Contains(name)) triggers.Add(name); }
        public void SetBool(string name, bool value) { if (Ready()) bools[name] = value; }
        public void Play(string stateName) { if (Ready()) pendingPlay = stateName; }

        // ---------- the loop ----------

        bool Ready() => go != null && !go.isAsset && go.activeInHierarchy && !destroyed;

        void Tick(float dt)
        {
            if (destroyed || go == null) { if (destroyed) all.Remove(this); return; }
            if (go.isAsset) return;
            if (!go.activeInHierarchy)
            {
                if (wasActive) Rebind();
                return;
            }
            if (!wasActive) { wasActive = true; Enter(m_DefaultState, null); }
            if (!enabled) return;

            if (pendingPlay != null) { string s = pendingPlay; pendingPlay = null; Enter(s, null); }
            foreach (string trigger in triggers.ToArray())
            {
                triggers.Remove(trigger);
                Enter(trigger, trigger);
            }

            for (int i = 0; i < pending.Count; i++)
            {
                var (message, left) = pending[i];
                left -= dt * m_Speed;
                if (left > 0f) { pending[i] = (message, left); continue; }
                pending.RemoveAt(i--);
                Send(message);
                if (destroyed || !go.activeInHierarchy || !wasActive) return;
            }
        }

        void Enter(string newState, string trigger)
        {
            state = newState;
            pending.Clear();
            foreach (HostEvent e in m_Events)
                if (e.key == newState || (trigger != null && e.key == trigger))
                    pending.Add((e.message, e.delay));
            // An event with no delay fires in this frame.
        }

        void Send(string message)
        {
            bool received = false;
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                if (!mb.destroyed && EngineHost.FindMessage(mb.GetType(), message) != null)
                {
                    received = true;
                    EngineHost.SendMessage(mb, message);
                }
            if (!received) Debug.LogError("AnimationEvent '" + message + "' on " + go.name + " has no receiver!");
        }

        void Rebind()
        {
            wasActive = false;
            state = null; pendingPlay = null;
            bools.Clear(); triggers.Clear(); pending.Clear();
        }
    }
}
