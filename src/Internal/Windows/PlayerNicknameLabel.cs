/*
 * Shows the saved profile's display name in upper case in a Text and refreshes it whenever the
 * parent Window moves to the foreground; a failure to read the profile is logged. Awake needs a
 * Window among the parents.
 */
using H.Common;
using H.Framework.PlayerSave;
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace H.Internal.Windows
{
	[RequireComponent(typeof(Text))]
	public class PlayerNicknameLabel : MonoBehaviour
	{
		private void Awake()
		{
			H.Framework.Windows.Window window = GetComponentInParent<H.Framework.Windows.Window>();
			window.OnMovingToForeground += OnShow;
		}

		private void OnShow()
		{
			try
			{
				PlayerProfileSave playerProfile = HCommon.Save.GetProfile();
				SetDisplayName(playerProfile.displayName);
			}
			catch (Exception)
			{
				Debug.LogError("Cant load player profile");
			}
		}

		private void SetDisplayName(string displayName)
		{
			Text field = GetComponent<Text>();
			field.text = displayName.ToUpper(CultureInfo.CurrentCulture);
		}
	}
}
