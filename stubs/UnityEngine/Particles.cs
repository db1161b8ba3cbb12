// Stand-in for Unity's engine: ParticleSystem, no particles drawn, only its timing (play on awake, duration, loop, lifetime).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class ParticleSystem : Component
    {
        // Unity's defaults for a new system.
        float durationValue = 5f;
        bool loopValue = true;
        bool playOnAwakeValue = true;
        float lifetimeValue = 5f;

        // When it last started emitting, stopped and was cleared (scaled time); whether it was ever started.
        [NonSerialized] bool started, wasActive;
        [NonSerialized] float startTime, stopTime = float.PositiveInfinity, clearTime = float.NegativeInfinity;

        public ParticleSystem() { Systems.Add(this); }

        // The settings a scene would give (Unity's main module); host and scene builders set them.
        public MainModule main => new MainModule(this);

        public partial struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public float duration { get => system.durationValue; set => system.durationValue = value; }
            public bool loop { get => system.loopValue; set => system.loopValue = value; }
            /// <summary>
            /// A single fixed lifetime is used directly as each particle's lifetime, where Unity's
            /// multiplier scales a start-lifetime curve.
            /// </summary>
            public float startLifetimeMultiplier { get => system.lifetimeValue; set => system.lifetimeValue = value; }
        }

        float Now => Time.time;
        float EmissionEnd => Math.Min(stopTime, loopValue ? float.PositiveInfinity : startTime + durationValue);

        bool AliveSelf()
        {
            if (!started) return false;
            if (Now < EmissionEnd) return true;
            float lastBirth = EmissionEnd;
            return lastBirth > clearTime && Now < lastBirth + lifetimeValue;
        }
        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem ps in Family(withChildren)) { ps.Poll(); if (ps.AliveSelf()) return true; }
            return false;
        }

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                ps.Poll();
                if (ps.started && float.IsPositiveInfinity(ps.stopTime) && ps.Now < ps.EmissionEnd) continue;
                ps.started = true; ps.startTime = ps.Now; ps.stopTime = float.PositiveInfinity;
            }
        }

        public void Clear() => Clear(true);
        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem ps in Family(withChildren)) ps.clearTime = ps.Now;
        }

        IEnumerable<ParticleSystem> Family(bool withChildren) =>
            withChildren ? go.GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        // Play on awake: each time the object becomes active in the scene.
        internal void Poll()
        {
            bool active = !destroyed && go != null && !go.isAsset && go.activeInHierarchy;
            if (active && !wasActive && playOnAwakeValue) { wasActive = true; Play(false); }
            wasActive = active;
        }

        static class Systems
        {
            static readonly List<ParticleSystem> all = new List<ParticleSystem>();

            static Systems()
            {
                EngineHost.Updated += (dt, unscaled) =>
                {
                    all.RemoveAll(p => p.destroyed);
                    foreach (ParticleSystem p in all.ToArray()) p.Poll();
                };
            }

            internal static void Add(ParticleSystem p) => all.Add(p);
        }
    }
}
