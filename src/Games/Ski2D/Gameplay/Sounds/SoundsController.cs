/*
 * Crossfades between menu and gameplay music and plays one-shot effects from a serialized sound
 * table. Both music sources start silent; Start subscribes to the gameplay UI's pause and resume
 * events and fades the menu music in. Effects are looked up by SoundType, and types missing from
 * the table are ignored.
 */
using DG.Tweening;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Gameplay.Characters.Player;
using H.Games.Ski2D.Serializable;
using H.Games.Ski2D.UserInterface;
using UnityEngine;
using H.Common;

namespace H.Games.Ski2D.Gameplay.Sounds
{
  public class SoundsController : SkiSingleton<SoundsController>
  {
    [SerializeField]
    SerializableSounds sounds;
    [SerializeField]
    AudioSource musicSource;
    [SerializeField]
    AudioSource menuMusicSource;

    [SerializeField]
    float tweenDuration = 0.5f;
    [SerializeField]
    float gameplayMusicVolume = 0.5f;
    [SerializeField]
    float menuMusicVolume = 1.0f;

    void Awake() {
      menuMusicSource.volume = 0;
      musicSource.volume = 0;
    }

    void Start()
    {
      SkiSingleton<GameplayUIController>.GetInstance().OnPause += PlayMenuMusic;
      SkiSingleton<GameplayUIController>.GetInstance().OnResume += PlayGameplayMusic;
      PlayMenuMusic();
    }

    public void PlayGameplayMusic()
    {
      PlayerBehaviour player = PlayerBehaviour.GetInstance();
      // Gameplay music resumes only when no player exists or the player has already started, so
      // resuming before the run begins keeps the menu music playing.
      if (player == null || player.AlreadyStarted)
      {
        TweenAudioSources(menuMusicSource, musicSource, gameplayMusicVolume);
      }
    }

    public void PlayMenuMusic()
    {
      TweenAudioSources(musicSource, menuMusicSource, menuMusicVolume);
    }

    private void TweenAudioSources(AudioSource startingSource, AudioSource targetSource, float targetVolume)
    {
      // Both sources' tweens are killed first so that an unfinished crossfade does not fight the
      // new one. The fading source is paused, not stopped, once it reaches silence.
      startingSource.DOKill();
      targetSource.DOKill();
      targetSource.Play();
      startingSource.DOFade(0, tweenDuration).OnComplete(() => startingSource.Pause());
      targetSource.DOFade(targetVolume, tweenDuration);
    }

    public void PlaySoundWithDelay(SoundType type, float delay)
    {
      DOVirtual.DelayedCall(delay, () => PlaySound(type));
    }

    public void PlaySound(SoundType type)
    {
      var typeKey = new SoundsKey(type);
      if (!sounds.ContainsKey(typeKey))
        return;

      var soundInfo = sounds[typeKey];
      HCommon.Audio.PlaySFX(soundInfo.clip, soundInfo.volume);
    }
  }

  [System.Serializable]
  public class SoundsInfo
  {
    public AudioClip clip;
    public float volume;
  }
}
