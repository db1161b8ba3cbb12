/*
 * Public entry point for audio, forwarding every call to one AudioService component that it looks
 * up on first use. It first searches the loaded scenes for an existing AudioService, so a
 * configured one with mixers, snapshots and prefabs is preferred. Only when none is found does it
 * add a bare one to its own GameObject. OnChange reads and writes that service's callback
 * directly, so a handler set here fires after the service refreshes its mixer snapshot.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;

namespace H.Framework.Audio
{
    public class AudioModule : MonoBehaviour, IModule
    {
        private AudioService audioService;
        private AudioService AudioService
        {
            get { InitializeModule(); return audioService; }
        }

        public void InitializeModule()
        {

            if (this.audioService == null)
                this.audioService = FindObjectOfType<AudioService>();
            if (this.audioService == null)
                this.audioService = this.gameObject.AddComponent<AudioService>();
        }

        public void SetModeValue(AudioToggleMode toggleMode, bool val)
        {
            this.AudioService.SetModeValue(toggleMode, val);
        }

        public bool GetModeValue(AudioToggleMode toggleMode)
        {
            return this.AudioService.GetModeValue(toggleMode);
        }

        public void PlaySFX(AudioClip clip)
        {
            this.AudioService.PlaySFX(clip);
        }

        public void PlaySFX(AudioClip clip, float volume)
        {
            this.AudioService.PlaySFX(clip, volume);
        }

        public void PlayMusic(AudioClip clip)
        {
            this.AudioService.PlayMusic(clip);
        }

        public void StopMusic()
        {
            this.AudioService.StopMusic();
        }

        public UnityAction OnChange
        {
            get => this.AudioService.OnChange;
            set => this.AudioService.OnChange = value;
        }

        public AudioMixerGroup GetSfxMixer()
        {
            return this.AudioService.GetSfxMixer();
        }

        public AudioMixerGroup GetMusicMixer()
        {
            return this.AudioService.GetMusicMixer();
        }
    } // class: AudioModule
} // namespace: H.Framework.Audio
