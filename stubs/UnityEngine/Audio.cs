// Stand-in for Unity's engine: sound (AudioSource, UnityEngine.Audio mixers and snapshots). Nothing is heard; sources keep their state and a clip stops after its length.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    // A mixer asset: its groups and snapshots, and the snapshot last transitioned to.
    public partial class AudioMixer : Object
    {
        [NonSerialized] internal AudioMixerSnapshot current;

        public AudioMixer() { }

        // The snapshot that the last TransitionTo went to (for the host and tests; Unity keeps it inside).
        public AudioMixerSnapshot currentSnapshot => current;
    }

    public partial class AudioMixerGroup : Object
    {
        public AudioMixerGroup() { }
        public AudioMixerGroup(AudioMixer mixer, string name) { audioMixer = mixer; this.name = name; }
        public AudioMixer audioMixer { get; set; }
    }

    public partial class AudioMixerSnapshot : Object
    {
        public AudioMixerSnapshot() { }
        public AudioMixerSnapshot(AudioMixer mixer, string name) { audioMixer = mixer; this.name = name; }
        public AudioMixer audioMixer { get; set; }

        // The mixer goes to this snapshot at once (nothing is heard, so there is no blend).
        public void TransitionTo(float timeToReach)
        {
            if (audioMixer != null) audioMixer.current = this;
        }
    }
}

namespace UnityEngine
{
    // A sound source: clip, volume and flags are kept. Play and PlayOneShot make it play; a clip that does not
    // loop stops after clip.length seconds of real time (divided by pitch), driven by the host's loop.
    public sealed partial class AudioSource : Behaviour
    {
        static readonly List<AudioSource> playing = new List<AudioSource>();
        // What started since the host last took the list: each clip with its mixer group.
        internal static readonly List<string> started = new List<string>();

        static AudioSource() => EngineHost.Updated += Advance;

        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] Audio.AudioMixerGroup m_Output;

        [NonSerialized] bool clipPlaying, paused;
        [NonSerialized] float clipTime, delayLeft;
        [NonSerialized] readonly List<float> oneShotsLeft = new List<float>();

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get => m_Output; set => m_Output = value; }

        // Playing (the clip or a one-shot) and not paused.
        public bool isPlaying => !paused && (clipPlaying || oneShotsLeft.Count > 0) && isActiveAndEnabled;

        public void Play() => PlayDelayed(0f);
        public void PlayDelayed(float delay)
        {
            if (!CanPlay()) return;
            clipPlaying = m_Clip != null;
            paused = false;
            clipTime = 0f;
            delayLeft = Math.Max(0f, delay);
            if (clipPlaying) Started(m_Clip);
            Track();
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !CanPlay()) return;
            oneShotsLeft.Add(clip.length);
            Started(clip);
            Track();
        }

        void Started(AudioClip played) => started.Add(played.name + " (" + (m_Output != null ? m_Output.name : "no group") + ")");

        public void Stop() { clipPlaying = false; paused = false; clipTime = 0f; oneShotsLeft.Clear(); }
        public void Pause() => paused = true;

        bool CanPlay()
        {
            if (isActiveAndEnabled) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        void Track() { if (!playing.Contains(this)) playing.Add(this); }

        static void Advance(float scaledDt, float unscaledDt)
        {
            foreach (AudioSource s in playing.ToArray())
            {
                if (s.destroyed) { playing.Remove(s); continue; }
                if (!s.isActiveAndEnabled) { s.Stop(); playing.Remove(s); continue; }
                if (s.paused) continue;
                float dt = unscaledDt * Math.Abs(s.m_Pitch);
                for (int i = s.oneShotsLeft.Count - 1; i >= 0; i--)
                    if ((s.oneShotsLeft[i] -= dt) <= 0f) s.oneShotsLeft.RemoveAt(i);
                if (s.clipPlaying)
                {
                    if (s.delayLeft > 0f) s.delayLeft -= unscaledDt;
                    else if (s.m_Clip == null) s.clipPlaying = false;
                    else
                    {
                        s.clipTime += dt;
                        if (s.clipTime >= s.m_Clip.length)
                        {
                            if (s.m_Loop && s.m_Clip.length > 0f) s.clipTime %= s.m_Clip.length;
                            else { s.clipPlaying = false; s.clipTime = 0f; }
                        }
                    }
                }
                if (!s.clipPlaying && s.oneShotsLeft.Count == 0) playing.Remove(s);
            }
        }
    }
}

namespace UnityEngine
{
    public static partial class EngineHost
    {
        // The sounds started since the last call, as "clip (group)".
        public static string[] TakeSoundsStarted()
        {
            string[] sounds = AudioSource.started.ToArray();
            AudioSource.started.Clear();
            return sounds;
        }
    }
}
