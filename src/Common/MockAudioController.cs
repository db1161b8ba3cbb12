using H.Framework.Audio;
using UnityEngine;
using UnityEngine.Audio;

namespace H.Common
{
    public class MockAudioController : MonoBehaviour, IAudioController
    {
        public bool GetAudioComponent(AudioToggleMode mode)
        {
            return false;
        }
        // ------------------------------------------------------------------------
        public void PlayMusic(AudioClip musicClip)
        {
        }
        // ------------------------------------------------------------------------
        public void StopMusic()
        {
        }
        // ------------------------------------------------------------------------
        /// <summary>
        /// Play a tap sound on finger down without an loop. Returns tapId.
        /// </summary>
        public int PlayTapDown()
        {
            // The tap ID is always 0, so any code pairing taps by ID gets the same ID for every
            // tap.
            return 0;
        }
        // ------------------------------------------------------------------------
        /// <summary>
        /// Stop a tap sound on finger up. TapId is used when synchronize tap with sfx
        /// </summary>
        /// <param name="tapId">Value of tapId from PlayTapDown method</param>
        public void PlayTapUp(int tapId)
        {
        }
        // ------------------------------------------------------------------------
        public void PlaySFX(SFXType type)
        {
        }

        public void PlaySFX(AudioClip clip, float volume)
        {
        }

        public void TurnAudioComponent(AudioToggleMode mode, bool val)
        {
        }
        // ------------------------------------------------------------------------
        /// <summary>
        /// Returns Audio Mixer for sfx effects
        /// </summary>
        public AudioMixerGroup GetSfxMixer()
        {
            // Callers routing audio through this must accept a null mixer group.
            return null;
        }
        // ------------------------------------------------------------------------
        /// <summary>
        /// Returns Audio Mixer for music
        /// </summary>
        public AudioMixerGroup GetMusicMixer()
        {
            return null;
        }
    }
}
