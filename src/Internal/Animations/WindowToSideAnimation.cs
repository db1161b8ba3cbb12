using DG.Tweening;
using H.Framework.Windows;
using UnityEngine;

namespace H.Internal.Animations
{
    /// <summary>
    /// Slides the window off to one side when hiding, and in from the other side when showing,
    /// so a window going to the right makes way for one coming from the left. Normal does not
    /// move the window. Unscaled time.
    /// </summary>
    public class WindowToSideAnimation : IWindowAnimation
    {
        public enum Direction
        {
            Normal,
            ToLeft,
            ToRight
        }

        private Direction direction;
        private float showTime;
        private float hideTime;
        private RectTransform rectTransform;

        public WindowToSideAnimation(Direction direction, float showTime, float hideTime, RectTransform rectTransform)
        {
            this.direction = direction;
            this.showTime = showTime;
            this.hideTime = hideTime;
            this.rectTransform = rectTransform;
        }

        public float Show()
        {
            if (direction == Direction.Normal)
            {
                return 0f;
            }

            rectTransform.DOKill();
            rectTransform.anchoredPosition = new Vector2(-GetSideOffset(), 0f);
            rectTransform.DOAnchorPos(Vector2.zero, showTime).SetEase(Ease.OutBack).SetUpdate(true);
            return showTime;
        }

        public float Hide()
        {
            if (direction == Direction.Normal)
            {
                return 0f;
            }

            rectTransform.DOKill();
            rectTransform.DOAnchorPos(new Vector2(GetSideOffset(), 0f), hideTime).SetEase(Ease.InBack).SetUpdate(true);
            return hideTime;
        }

        /// <summary>
        /// The distance that takes the window out of view: to the right when positive.
        /// </summary>
        private float GetSideOffset()
        {
            float width = Mathf.Max(rectTransform.rect.width, Screen.width);
            return direction == Direction.ToRight ? width : -width;
        }
    }
}
