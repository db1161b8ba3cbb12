/*
 * A general message dialog with optional cancel and OK actions. SetContent empties the title and
 * text, then types them in once the open animation has finished. A null cancel action hides the
 * cancel and close buttons; otherwise a CloseableWindow component is added. A null OK action hides
 * the OK button. Each click runs its stored action, if there is one, and then plays the tap sound.
 */
using System.Collections;
using H.Framework.Windows;
using H.Framework.Windows.Extensions;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using H.Common;

namespace H.Internal.Windows
{
	public class WindowInfo : WindowFromPoint
	{
		[SerializeField] private Text titleField;
		[SerializeField] private Text textField;

		private UnityAction cancelAction;
		private UnityAction okAction;

		[SerializeField] private GameObject closeButton;
		[SerializeField] private GameObject cancelButton;
		[SerializeField] private GameObject okButton;

		[SerializeField] private float fieldsAnimationTime = 0.5f;

		public void SetContent(string title, string text, UnityAction cancelAction, UnityAction okAction)
		{
			// The delay is the show delay plus the open animation duration, so the text animates
			// only after the window is in place.
			StartCoroutine(SetAnimatedText(showDelay + openAnimationDuration, title, text));

			this.cancelAction = cancelAction;
			if (cancelAction == null)
			{
				cancelButton.SetActive(false);
				closeButton.SetActive(false);
			}
			else
			{
				this.gameObject.AddComponent<CloseableWindow>();
			}

			this.okAction = okAction;
			if (okAction == null)
			{
				okButton.SetActive(false);
			}
		}

		private IEnumerator SetAnimatedText(float delay, string title, string text)
		{
			titleField.text = string.Empty;
			textField.text = string.Empty;

			// Realtime wait, so the text still appears while the game is paused.
			yield return new WaitForSecondsRealtime(delay);

			titleField.AnimateText(title, fieldsAnimationTime);
			textField.AnimateText(text, fieldsAnimationTime);
		}

		public void OnClickCancel()
		{
			if (cancelAction != null)
			{
				cancelAction();
			}

			// The tap sound plays even when no action is stored.
			HCommon.Audio.PlayTapDown();
		}

		public void OnClickOk()
		{
			if (okAction != null)
			{
				okAction();
			}

			HCommon.Audio.PlayTapDown();
		}
	}
}
