using DG.Tweening;
using H.Framework.Windows;
using UnityEngine;

namespace H.Internal.Animations
{
    /// <summary>
    /// Grows the window from a point after showDelay and shrinks it back to the point after
    /// hideDelay, each over duration seconds of unscaled time.
    /// </summary>
    public class WindowFromPointAnimation : IWindowAnimation
    {
        private RectTransform rectTransform;
        private float duration;
        private float showDelay;
        private float hideDelay;

        public WindowFromPointAnimation(RectTransform rectTransform, float duration, float showDelay, float hideDelay)
        {
            this.rectTransform = rectTransform;
            this.duration = duration;
            this.showDelay = showDelay;
            this.hideDelay = hideDelay;
        }

        public float Show()
        {
            rectTransform.DOKill();
            rectTransform.localScale = Vector3.zero;
            rectTransform.DOScale(Vector3.one, duration).SetDelay(showDelay).SetEase(Ease.OutBack).SetUpdate(true);
            return showDelay + duration;
        }

        public float Hide()
        {
            rectTransform.DOKill();
            rectTransform.DOScale(Vector3.zero, duration).SetDelay(hideDelay).SetEase(Ease.InBack).SetUpdate(true);
            return hideDelay + duration;
        }
    }
}
