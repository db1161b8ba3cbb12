/*
 * A window that plays open and close sound effects and animates from a point through its
 * RectTransform, using the serialized duration and delays. On hide it stops taking input and turns
 * off its Animator.
 */
using H.Common;
using H.Framework.Windows;
using H.Internal.Animations;
using UnityEngine;

namespace H.Internal.Windows
{
    public class WindowFromPoint : Window
    {
        [SerializeField] protected float openAnimationDuration = 0.33f;
        [SerializeField] protected float showDelay = 0.15f;
        [SerializeField] protected float hideDelay = 0.23f;

        protected override void OnShow()
        {
            base.OnShow();
            HCommon.Audio.PlaySFX(SFXType.OpenWindow);
        }

        protected override void OnHide()
        {
            base.OnHide();

            // CanvasGroup and Animator are optional here, so both are null-checked, and turning
            // off interactable blocks clicks once hiding starts.
            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();

            if (canvasGroup != null)
            {
                canvasGroup.interactable = false;
            }

            Animator animator = GetComponent<Animator>();

            if (animator != null)
            {
                animator.enabled = false;
            }

            HCommon.Audio.PlaySFX(SFXType.CloseWindow);
        }

        protected override IWindowAnimation GetAnimation()
        {
            // Each call builds a new animation from the current serialized values.
            return new WindowFromPointAnimation(GetComponent<RectTransform>(), openAnimationDuration, showDelay, hideDelay);
        }
    }
}
