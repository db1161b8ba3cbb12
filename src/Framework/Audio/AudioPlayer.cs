/*
 * Plays music through one dedicated source and sound effects through a pool of sources under the
 * container. Each effect reuses the first pooled source that has stopped playing, or adds a new
 * one to the pool. The pool therefore grows to the largest number of effects playing at once and
 * never shrinks.
 */
using System.Collections.Generic;
using UnityEngine;

namespace H.Framework.Audio
{
    internal class AudioPlayer
    {
        private AudioSource sfxSourcePrefab;
        private Transform container;
        private AudioSource musicAudioSource;

        /// <summary>
        /// A pooled source counts as free again once its one-shot clip has finished, because reuse
        /// is decided by isPlaying.
        /// </summary>
        private List<AudioSource> audioSourcePool = new List<AudioSource>();

        public AudioPlayer(AudioSource musicSourcePrefab, AudioSource sfxSourcePrefab, Transform container)
        {
            this.sfxSourcePrefab = sfxSourcePrefab;
            this.container = container;

            // A service added at runtime has no prefabs; plain sources on the container play then.
            this.musicAudioSource = musicSourcePrefab != null ? Object.Instantiate(musicSourcePrefab, container) : container.gameObject.AddComponent<AudioSource>();
        }

        public void PlaySFX(AudioClip clip)
        {
            AudioSource audioSource = GetSFXAudioSource();
            audioSource.PlayOneShot(clip);
        }
        public void PlaySFX(AudioClip clip, float volume)
        {
            // Volume is clamped into 0..1; for example, 1.5 plays at 1 and -0.2 plays at 0.
            if (volume > 1) volume = 1;
            if (volume < 0) volume = 0;
            AudioSource audioSource = GetSFXAudioSource();
            audioSource.volume = volume;
            audioSource.PlayOneShot(clip);
        }

        public void PlayMusic(AudioClip clip)
        {
            this.musicAudioSource.clip = clip;
            this.musicAudioSource.Play();
        }
        public void StopMusic()
        {
            this.musicAudioSource.Stop();
        }

        private AudioSource GetSFXAudioSource()
        {
            foreach (var s in this.audioSourcePool)
            {
                if (!s.isPlaying)
                {
                    // The volume is reset because an earlier PlaySFX(clip, volume) may have left
                    // its own value on this source.
                    s.volume = 1f;
                    return s;
                }
            }

            return InstantiateSFXAudioSource();
        }

        private AudioSource InstantiateSFXAudioSource()
        {
            // Without a prefab, every new pooled source is one more AudioSource component on the
            // container object itself.
            var newAudioSource = this.sfxSourcePrefab != null ? Object.Instantiate(this.sfxSourcePrefab, this.container) : this.container.gameObject.AddComponent<AudioSource>();
            this.audioSourcePool.Add(newAudioSource);
            return newAudioSource;
        }
    }
}
