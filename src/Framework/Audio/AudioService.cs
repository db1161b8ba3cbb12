/*
 * Holds the mixer groups, snapshots and source prefabs set in the inspector. It applies the on/off
 * flags kept in AudioSwitch by blending to one of four mixer snapshots. Every state change goes
 * through Refresh, which restarts a coroutine that waits one frame, picks a snapshot from the
 * master, sfx and music flags, and then invokes OnChange. Playback is delegated to an AudioPlayer
 * that is built in Awake, so play calls need Awake to have run first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;

namespace H.Framework.Audio
{
    internal class AudioService : MonoBehaviour
    {
        [Space]
        [SerializeField]
        private AudioMixerGroup sfxMixer;
        [SerializeField]
        private AudioMixerGroup musicMixer;

        [Space]
        [SerializeField]
        private AudioMixerSnapshot both;
        [SerializeField]
        private AudioMixerSnapshot sfx;
        [SerializeField]
        private AudioMixerSnapshot music;
        [SerializeField]
        private AudioMixerSnapshot none;

        [Space]
        [SerializeField]
        private AudioSource musicSourcePrefab;
        [SerializeField]
        private AudioSource sfxSourcePrefab;

        [SerializeField]
        private float transitionDuration = 0.1f;

        /// <summary>
        /// Starts with every flag on.
        /// </summary>
        private AudioSwitch audioSwitch = new AudioSwitch();
        private AudioPlayer audioPlayer;

        /// <summary>
        /// Invoked after each refresh, as soon as the snapshot transition has started rather than
        /// when it finishes.
        /// </summary>
        public UnityAction OnChange;

        private void Awake()
        {
            this.audioPlayer = new AudioPlayer(this.musicSourcePrefab, this.sfxSourcePrefab, transform);
        }

        public void PlaySFX(AudioClip clip)
        {
            this.audioPlayer.PlaySFX(clip);
        }
        public void PlaySFX(AudioClip clip, float volume)
        {
            this.audioPlayer.PlaySFX(clip, volume);
        }

        public void PlayMusic(AudioClip clip)
        {
            this.audioPlayer.PlayMusic(clip);
        }
        public void StopMusic()
        {
            this.audioPlayer.StopMusic();
        }

        public void SetModeValue(AudioToggleMode mode, bool value)
        {
            this.audioSwitch.SetModeValue(mode, value);
            Refresh();
        }
        public bool GetModeValue(AudioToggleMode mode)
        {
            return this.audioSwitch.GetModeValue(mode);
        }

        /// <summary>
        /// These setters go through AudioSwitch's own property setters, which can also change the
        /// other flags before the refresh runs.
        /// </summary>
        public bool audioEnabled
        {
            get { return audioSwitch.audioEnabled; }
            set { audioSwitch.audioEnabled = value; Refresh(); }
        }

        public bool sfxEnabled
        {
            get { return audioSwitch.sfxEnabled; }
            set { audioSwitch.sfxEnabled = value; Refresh(); }
        }

        public bool musicEnabled
        {
            get { return audioSwitch.musicEnabled; }
            set { audioSwitch.musicEnabled = value; Refresh(); }
        }

        /// <summary>
        /// All three flags are written as given, skipping the coupling rules that the single-flag
        /// setters apply.
        /// </summary>
        public void SetEnabled(bool audio, bool sfx, bool music)
        {
            audioSwitch.SetEnabled(audio, sfx, music);
            Refresh();
        }

        public AudioMixerGroup GetSfxMixer()
        {
            return sfxMixer;
        }

        public AudioMixerGroup GetMusicMixer()
        {
            return musicMixer;
        }

        private void Refresh()
        {
            // Stopping any pending refresh first means several changes within one frame produce a
            // single transition and a single OnChange call, both for the last state.
            StopAllCoroutines();
            StartCoroutine(RefreshCor());
        }
        private IEnumerator RefreshCor()
        {
            yield return 0;

            // Master off always forces the silent snapshot whatever the SFX and music flags hold.
            // A service added at runtime has no snapshots, so it leaves the mixer as it is.
            if (audioSwitch.audioEnabled && this.none != null)
            {
                // Example: with sfx on and music off, the sfx snapshot is chosen; with both off
                // while master is on, the none snapshot is chosen.
                if (audioSwitch.sfxEnabled && audioSwitch.musicEnabled)
                {
                    this.both.TransitionTo(transitionDuration);
                }
                else if (audioSwitch.sfxEnabled && !audioSwitch.musicEnabled)
                {
                    this.sfx.TransitionTo(transitionDuration);
                }
                else if (!audioSwitch.sfxEnabled && audioSwitch.musicEnabled)
                {
                    this.music.TransitionTo(transitionDuration);
                }
                else
                {
                    this.none.TransitionTo(transitionDuration);
                }
            }
            else if (this.none != null)
            {
                this.none.TransitionTo(transitionDuration);
            }

            // OnChange fires even when no snapshot was applied.
            if (OnChange != null)
                OnChange();
        }
    }
}
