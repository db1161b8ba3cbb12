/*
 * A full-image flash window: on show it fades its Image in, then out, then hides itself, and with
 * the default durations the flash lasts 1.1 seconds.
 */
using H.Framework.Windows;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace H.Internal.Windows
{
	[RequireComponent(typeof(Image))]
    public class WindowCameraFlash : Window
    {
        Image mImage;
        [SerializeField] private float fadeInDuration = 0.1f;
        [SerializeField] private float fadeOutDuration = 1f;

		void Awake()
		{
			mImage = this.GetComponent<Image>();
		}

		protected override void OnShow()
		{
			StartCoroutine(AnimateCor());
		}

		IEnumerator AnimateCor()
		{
			// Resets to transparent at once so every show starts its fade-in from zero.
			mImage.CrossFadeAlpha(0, 0, true);
			mImage.CrossFadeAlpha(1, fadeInDuration, true);
			yield return new WaitForSeconds(fadeInDuration);
			mImage.CrossFadeAlpha(0, fadeOutDuration, true);
			yield return new WaitForSeconds(fadeOutDuration);
			Hide();
		}
    }
}
