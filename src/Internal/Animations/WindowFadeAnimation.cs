/*
 * Acts as a window's animation: Show and Hide each start a fade and return its length. Window
 * takes the Show value as the show length and waits the Hide value before destroying a hiding
 * window.
 */
using DG.Tweening;
using H.Framework.Windows;
using UnityEngine;

namespace H.Internal.Animations
{
    /// <summary>
    /// Fades the window's CanvasGroup in from transparent and out to transparent, in unscaled
    /// time.
    /// </summary>
    public class WindowFadeAnimation : IWindowAnimation
    {
        private CanvasGroup canvasGroup;
        private float time;

        public WindowFadeAnimation(CanvasGroup canvasGroup, float time)
        {
            this.canvasGroup = canvasGroup;
            this.time = time;
        }

        public float Show()
        {
            canvasGroup.DOKill();
            canvasGroup.alpha = 0f;
            canvasGroup.DOFade(1f, time).SetUpdate(true);
            return time;
        }

        public float Hide()
        {
            // Alpha is not reset here, so a hide begun mid-show fades from the current alpha but
            // still reports the full time.
            canvasGroup.DOKill();
            canvasGroup.DOFade(0f, time).SetUpdate(true);
            return time;
        }
    }
}
