/*
 * Lets the player edit their nickname in an InputField. Typed characters are filtered, and the
 * field is filled again from the saved profile each time its window comes to the foreground. A
 * finished edit is saved to the profile and pushed to the leaderboards. A blank edit is rejected
 * and the text is restored to the value captured when the focused field was clicked. Profile
 * errors are logged rather than thrown.
 */
using H.Common;
using H.Framework.PlayerSave;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace H.Internal.Windows
{
	[RequireComponent(typeof(InputField))]
	public class PlayerNicknameField : MonoBehaviour, IPointerClickHandler
	{
		private string startingValue;
		private InputField inputField;

		/// <summary>
		/// Besides letters and digits, only space, hyphen and underscore are accepted.
		/// </summary>
		private List<char> permittedChars = new List<char>() { ' ', '-', '_' };

		private void Awake()
		{
			inputField = GetComponent<InputField>();
			inputField.characterLimit = 30;
			inputField.onValidateInput += OnValidateCharacter;

			HInternal.Windows.AddListenerOnMovingForeground(OnShow, gameObject);
		}

		private char OnValidateCharacter(string input, int charIndex, char addedChar)
		{
			// Returning '\0' makes the InputField drop the character, so typing '@' adds nothing.
			if (!char.IsLetterOrDigit(addedChar) && !permittedChars.Contains(addedChar))
				return '\0';

			return addedChar;
		}

		private void OnShow()
		{
			try
			{
				PlayerProfileSave playerProfile = HCommon.Save.GetProfile();
				inputField.text = playerProfile.displayName;
			}
			catch (Exception e)
			{
				LogPlayerProfileError(e.Message);
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			// The restore value is captured only when the click lands while the field is already
			// focused.
			if (inputField.isFocused)
				startingValue = inputField.text;
		}

		/// <summary>
		/// A method to handle the editing of the player's nickname in the InputField prefab 
		/// </summary>
		public void OnFinishEdit(string value)
		{
			try
			{
				// Validation reads the field's text, but the name that is saved is the value
				// argument.
				if (IsInsertCorrectName(inputField.text))
				{
					PlayerProfileSave playerProfile = HCommon.Save.GetProfile();
					playerProfile.ChangeName(value);
					HCommon.Leaderboards.UpdateLeaderboardInfo();

					// A successful rename also marks the profile as signed in before it is saved.
					if (!playerProfile.isSignedIn)
						playerProfile.isSignedIn = true;

					HCommon.Save.SaveProfile(playerProfile);
				}
				else
				{
					inputField.text = startingValue;
				}
			}
			catch (Exception e)
			{
				LogPlayerProfileError(e.Message);
			}
		}

		/// <summary>
		/// This checks if the iputted value is not empty
		/// </summary>
		private bool IsInsertCorrectName(string value)
		{
			// Trim makes a whitespace-only entry such as "   " count as empty.
			return !string.IsNullOrEmpty(value.Trim());
		}

		public bool IsInsertCorrectName()
		{
			return !string.IsNullOrEmpty(inputField.text.Trim());
		}

		private void LogPlayerProfileError(string exceptionMessage)
		{
			Debug.LogError("Cant load player profile\n" + exceptionMessage);
		}

		private void OnDestroy()
		{
			if (inputField != null)
				inputField.onValidateInput -= OnValidateCharacter;

			// Unregisters with the same handler and gameObject used in Awake.
			HInternal.Windows.RemoveListenerOnMovingForeground(OnShow, gameObject);
		}
	}
}
