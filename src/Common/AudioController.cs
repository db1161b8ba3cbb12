/*
 * Plays sound effects and tap sounds, and forwards music and enable/disable calls to
 * HFramework.Audio. On Awake it maps each configured SFXInfo by its type and subscribes to sign-in
 * completion, at which point the saved SFX and music switches are applied. Tap feedback comes in
 * pairs: PlayTapDown picks a random pair and returns its index, and PlayTapUp later uses that
 * index, rate-limited by tapUpSoundMinDelay. A clip with a nonzero delay is played from a
 * coroutine after that many real-time seconds.
 */
using H.Framework;
using H.Framework.Audio;
using H.Internal;
using H.Internal.Save;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace H.Common
{
    public class AudioController : MonoBehaviour, IAudioController
    {
        [System.Serializable]
        public class SFXInfo
        {
            public SFXType type;
            public AudioClip clip;
            public float volume;
            public float delay;
        }

        [System.Serializable]
        public class TapSounds
        {
            public SFXInfo downSound;
            public SFXInfo upSound;
        }

        [SerializeField]
        private List<SFXInfo> sfxClips;

        private Dictionary<SFXType, SFXInfo> sfxDictionary;

        public List<TapSounds> tapSounds;
        private float lastTapUpSoundTime = 0;
        [SerializeField]
        private float tapUpSoundMinDelay = 0.2f;

        private bool isQuitting;

        private void Awake()
        {
            HCommon.App.OnSignInCompleted += SetSavedAudioSettings;
            BuildSFXDictionaries();
        }

        private void BuildSFXDictionaries()
        {
            sfxDictionary = new Dictionary<SFXType, SFXInfo>();
            foreach (var info in sfxClips)
            {
                // Indexer assignment means a later entry with the same type replaces an earlier
                // one instead of throwing.
                sfxDictionary[info.type] = info;
            }
        }
        
        private void SetSavedAudioSettings()
        {
            SystemSettingsSave settingsSave = HInternal.Save.GetSystemSettings();
            TurnAudioComponent(AudioToggleMode.SFX, settingsSave.isSFXEnable);
            TurnAudioComponent(AudioToggleMode.Music, settingsSave.isMusicEnable);
        }

        public bool GetAudioComponent(AudioToggleMode mode)
        {
            return HFramework.Audio.GetEnabled(mode);
        }
        
        public void PlayMusic(AudioClip musicClip)
        {
            HFramework.Audio.PlayMusic(musicClip);
        }

        public void StopMusic()
        {
            HFramework.Audio.StopMusic();
        }

        //returns id of played tap sound, or -1 if there is none
        public int PlayTapDown()
        {
            if (tapSounds.Count == 0)
                return -1;

            // Random.Range with int arguments excludes the upper bound, so with 3 pairs the index
            // is 0, 1 or 2.
            int sound = Random.Range(0, tapSounds.Count);
            PlaySFXClip(tapSounds[sound].downSound);

            return sound;
        }

        public void PlayTapUp(int tapId)
        {
            // A negative id (meaning there were no tap sounds) or an id past the end of the list
            // is ignored. With the 0.2 s default, an up sound played at time 1.0 blocks any other
            // until time 1.2.
            if (tapId >= 0 && tapSounds.Count > tapId && Time.time >= lastTapUpSoundTime + tapUpSoundMinDelay)
            {
                PlaySFXClip(tapSounds[tapId].upSound);
                lastTapUpSoundTime = Time.time;
            }
        }

        public void PlaySFX(SFXType type)
        {
            if (!sfxDictionary.ContainsKey(type))
                return;

            PlaySFXClip(sfxDictionary[type]);
        }

        public void PlaySFXClip(SFXInfo clipInfo)
        {
            // Mathf.Approximately treats a delay that is zero within float precision as immediate.
            // Any other delay waits in real time, so the sound still plays when timeScale is 0.
            if (Mathf.Approximately(clipInfo.delay, 0))
            {
                PlaySFX(clipInfo.clip, clipInfo.volume);
            }
            else
            {
                StartCoroutine(PlaySFXWithDelay(clipInfo.clip, clipInfo.volume, clipInfo.delay));
            }
        }

        private IEnumerator PlaySFXWithDelay(AudioClip clip, float volume, float delay)
        {
            yield return new WaitForSecondsRealtime(delay);
            PlaySFX(clip, volume);
        }

        public void PlaySFX(AudioClip clip, float volume)
        {
            HFramework.Audio.PlaySFX(clip, volume);
        }

        public void TurnAudioComponent(AudioToggleMode mode, bool val)
        {
            HFramework.Audio.SetEnabled(mode, val);
        }

        public UnityEngine.Audio.AudioMixerGroup GetSfxMixer()
        {
            return HFramework.Audio.GetSfxMixer();
        }

        public UnityEngine.Audio.AudioMixerGroup GetMusicMixer()
        {
            return HFramework.Audio.GetMusicMixer();
        }

        private void OnApplicationQuit()
        {
            isQuitting = true;
        }

        private void OnDestroy()
        {
            if (!isQuitting)
            {
                // Unsubscribes only on a normal destroy; during application quit the handler is
                // left in place.
                HCommon.App.OnSignInCompleted -= SetSavedAudioSettings;
            }
        }
    }
}
