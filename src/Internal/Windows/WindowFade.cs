/*
 * A window whose show and hide animation is a fade of its own CanvasGroup over the serialized
 * animationTime.
 */
using H.Framework.Windows;
using H.Internal.Animations;
using UnityEngine;

namespace H.Internal.Windows
{
    [RequireComponent(typeof(CanvasGroup))]
    public class WindowFade : Window
    {
        [SerializeField] float animationTime;

        protected override IWindowAnimation GetAnimation()
        {
            CanvasGroup canvasGroup = this.GetComponent<CanvasGroup>();
            return new WindowFadeAnimation(canvasGroup, animationTime);
        }
    }
}
