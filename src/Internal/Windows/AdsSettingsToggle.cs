/*
 * Shows the attached Toggle switched off when the object starts; a Toggle is required on the same
 * GameObject.
 */
using H.Common;
using H.Framework.PlayerSave;
using UnityEngine;
using UnityEngine.UI;

namespace H.Internal.Windows
{
	[RequireComponent(typeof(Toggle))]
	public class AdsSettingsToggle : MonoBehaviour
	{
		private void Start()
		{
			Toggle toggle = GetComponent<Toggle>();
			toggle.isOn = false;
		}

		public void OnChangeStatus(bool isEnabled)
		{
		}
	}
}
