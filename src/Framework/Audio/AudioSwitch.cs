/*
 * Keeps the master, sound-effect and music on/off flags and the coupling between them, and logs an
 * analytics event for each toggle made through SetModeValue. Setting sfx or music recomputes
 * master as their OR. Turning master back on while both are off turns both on. GetModeValue
 * reports sfx and music as off whenever master is off.
 */
using H.Common.Analytics;

namespace H.Framework.Audio
{
    internal class AudioSwitch
    {
        private bool mAudioEnabled = true;
        private bool mSFXEnabled = true;
        private bool mMusicEnabled = true;

        public void SetModeValue(AudioToggleMode mode, bool value)
        {
            switch (mode)
            {
                case AudioToggleMode.Both:
                    SetAudio(value);
                    break;
                case AudioToggleMode.SFX:
                    SetSFX(value);
                    break;
                case AudioToggleMode.Music:
                    SetMusic(value);
                    break;
                default:
                    break;
            }
        }

        private void SetMusic(bool value)
        {
            var eventName = value ? AnalyticsEventConst.MUSIC_ON : AnalyticsEventConst.MUSIC_OFF;
            H.Common.HCommon.Analytics.LogCustomEvent(eventName, AnalyticsConst.VALUE_MENU, AnalyticsConst.VALUE_OPTIONS);
            // With master off, turning music on first clears sfx. Example: after master is turned
            // off with both flags still true, turning music on leaves music on and sfx off, and
            // master is recomputed to on.
            sfxEnabled &= !value || audioEnabled;
            musicEnabled = value;
        }

        private void SetSFX(bool value)
        {
            var eventName = value ? AnalyticsEventConst.SOUND_ON : AnalyticsEventConst.SOUND_OFF;
            H.Common.HCommon.Analytics.LogCustomEvent(eventName, AnalyticsConst.VALUE_MENU, AnalyticsConst.VALUE_OPTIONS);
            // This mirrors SetMusic: turning sound on while master is off clears music, leaving
            // only effects enabled.
            musicEnabled &= !value || audioEnabled;
            sfxEnabled = value;
        }

        private void SetAudio(bool value)
        {
            var musicEvent = value ? AnalyticsEventConst.MUSIC_ON : AnalyticsEventConst.MUSIC_OFF;
            var soundEvent = value ? AnalyticsEventConst.SOUND_ON : AnalyticsEventConst.SOUND_OFF;
            // The master toggle logs both a music event and a sound event, in that order, before
            // the flag changes.
            H.Common.HCommon.Analytics.LogCustomEvent(musicEvent, AnalyticsConst.VALUE_MENU, AnalyticsConst.VALUE_OPTIONS);
            H.Common.HCommon.Analytics.LogCustomEvent(soundEvent, AnalyticsConst.VALUE_MENU, AnalyticsConst.VALUE_OPTIONS);
            audioEnabled = value;
        }

        public bool GetModeValue(AudioToggleMode mode)
        {
            switch (mode)
            {
                case AudioToggleMode.Both:
                    return audioEnabled;
                case AudioToggleMode.SFX:
                    return sfxEnabled && audioEnabled;
                case AudioToggleMode.Music:
                    return musicEnabled && audioEnabled;
                default:
                    break;
            }
            return false;
        }

        public bool audioEnabled
        {
            get { return mAudioEnabled; }
            set
            {
                var prev = mAudioEnabled;
                mAudioEnabled = value;
                // Example: with master off and both flags false, setting master on makes both
                // flags true so audio is audible again. If either flag was still true, both keep
                // their values.
                if (!prev && value && !mSFXEnabled && !mMusicEnabled)
                    mSFXEnabled = mMusicEnabled = true;
            }
        }
        public bool sfxEnabled
        {
            get { return mSFXEnabled; }
            set
            {
                mSFXEnabled = value;
                mAudioEnabled = (mSFXEnabled || mMusicEnabled);
            }
        }
        public bool musicEnabled
        {
            get { return mMusicEnabled; }
            set
            {
                mMusicEnabled = value;
                mAudioEnabled = (mSFXEnabled || mMusicEnabled);
            }
        }

        /// <summary>
        /// The fields are written directly, so none of the coupling above applies and no event is
        /// logged; for example, (true, false, false) is kept exactly as given.
        /// </summary>
        public void SetEnabled(bool audio, bool sfx, bool music)
        {
            mAudioEnabled = audio;
            mSFXEnabled = sfx;
            mMusicEnabled = music;
        }
    }
}
