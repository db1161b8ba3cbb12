/*
 * Binds a Toggle to music: Start shows the current music state, and each change turns music on or
 * off and stores the choice in the saved system settings.
 */
using H.Common;
using H.Internal.Save;
using UnityEngine;
using UnityEngine.UI;

namespace H.Internal.Windows
{
	[RequireComponent(typeof(Toggle))]
	public class MusicSettingsToggle : MonoBehaviour
	{
		private void Start()
		{
			bool isMusicEnabled = HCommon.Audio.GetMusicEnabled();
			Toggle toggle = GetComponent<Toggle>();
			toggle.isOn = isMusicEnabled;
		}

		public void OnChangeStatus(bool isEnabled)
		{
			HCommon.Audio.TurnMusic(isEnabled);
			Save(isEnabled);
		}

		private void Save(bool isEnabled)
		{
			SystemSettingsSave settingsSave = HInternal.Save.GetSystemSettings();
			settingsSave.isMusicEnable = isEnabled;
			HInternal.Save.SaveSystemSettings(settingsSave);
		}
	}
}
