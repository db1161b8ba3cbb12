/*
 * Shows a cross-promotion interstitial. PrepareInterstitial stores the image and the link, then
 * starts two timers from the same delay: the image group becomes clickable after a fifth of it,
 * and the close button fades in after all of it. OnShow first makes the close button invisible and
 * unclickable. Clicking the image opens the stored link and hides the window.
 */
using H.Common;
using System.Collections;
using H.Framework.Windows;
using H.Internal.Animations;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

namespace H.Internal.CrossPromo
{
    public class WindowInterstitial : Window
    {
        [SerializeField] private Image interstitialImage;
        [SerializeField] private CanvasGroup interstitialGroup;
        [SerializeField] private Button interstitialButton;
        [SerializeField] private Button closeInterstitialButton;
        [SerializeField] private CanvasGroup closeButton;

        private string deepLink;

        public void PrepareInterstitial(Sprite image, string deepLink, float closeButtonDelay)
        {
            interstitialImage.sprite = image;
            this.deepLink = deepLink;

            StartCoroutine(ShowCloseButtonAfter(closeButtonDelay));
            // Example: a delay of 5 seconds makes the image clickable after 1 second and the close
            // button after 5 seconds.
            StartCoroutine(EnableInterstitialAfter(closeButtonDelay / 5f));
        }

        private IEnumerator EnableInterstitialAfter(float interstitialEnableTimeout)
        {
            yield return new WaitForSeconds(interstitialEnableTimeout);
            interstitialGroup.interactable = true;
        }

        public void InterstitialClicked()
        {
            // The link is opened exactly as it was passed in, with no check for null or empty.
            Application.OpenURL(deepLink);
            Hide();
        }

        protected override void OnShow()
        {
            closeButton.alpha = 0f;
            closeButton.interactable = false;
            base.OnShow();
            HCommon.Audio.PlaySFX(SFXType.OpenWindow);
        }

        private IEnumerator ShowCloseButtonAfter(float closeButtonDelay)
        {
            yield return new WaitForSeconds(closeButtonDelay);
            // The fade takes 0.5 seconds, but the next line makes the button clickable as soon as
            // the fade starts.
            closeButton.DOFade(1f, .5f);
            closeButton.interactable = true;
        }

        protected override IWindowAnimation GetAnimation()
        {
            return new WindowFromPointAnimation(GetComponent<RectTransform>(), 0.33f, 0.15f, 0.25f);
        }
    }
}
