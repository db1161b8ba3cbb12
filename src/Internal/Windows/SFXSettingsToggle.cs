/*
 * Binds a Toggle to sound effects: Start shows the current SFX state, and each change turns SFX on
 * or off and stores the choice in the saved system settings.
 */
using H.Common;
using H.Internal.Save;
using UnityEngine;
using UnityEngine.UI;

namespace H.Internal.Windows
{
	[RequireComponent(typeof(Toggle))]
	public class SFXSettingsToggle : MonoBehaviour
	{
		private void Start()
		{
			bool isSFXEnabled = HCommon.Audio.GetSFXEnabled();
			Toggle toggle = GetComponent<Toggle>();
			toggle.isOn = isSFXEnabled;
		}

		public void OnChangeStatus(bool isEnabled)
		{
			HCommon.Audio.TurnSFX(isEnabled);
			Save(isEnabled);
		}

		private void Save(bool isEnabled)
		{
			SystemSettingsSave settingsSave = HInternal.Save.GetSystemSettings();
			settingsSave.isSFXEnable = isEnabled;
			HInternal.Save.SaveSystemSettings(settingsSave);
		}
	}
}
