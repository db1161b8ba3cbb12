using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace H.Framework.Windows
{
    /// <summary>
    /// Base of every window. The WindowService shows and hides it; showing runs OnShow and the
    /// show animation, hiding runs OnHide, raises OnWindowHide and destroys the window when the
    /// hide animation ends. Windows use unscaled time.
    /// </summary>
    public class Window : MonoBehaviour
    {
        /// <summary>
        /// Raised once, when hiding begins.
        /// </summary>
        public UnityAction OnWindowHide;

        /// <summary>
        /// Raised when this window becomes the top window, also when the one above it closes.
        /// </summary>
        public UnityAction OnMovingToForeground;

        /// <summary>
        /// Raised when another window opens on top of this one.
        /// </summary>
        public UnityAction OnMovingToBackground;

        private IWindowAnimation windowAnimation;
        private bool isShown;
        private bool isHiding;

        /// <summary>
        /// True from the first show until hiding begins.
        /// </summary>
        internal bool IsShown { get { return isShown && !isHiding; } }

        internal bool IsHiding { get { return isHiding; } }

        /// <summary>
        /// The animation is built once by GetAnimation and kept until ResetAnimation drops it.
        /// </summary>
        private IWindowAnimation Animation
        {
            get
            {
                if (windowAnimation == null)
                {
                    windowAnimation = GetAnimation();
                }

                return windowAnimation;
            }
        }

        /// <summary>
        /// Runs when showing begins.
        /// </summary>
        protected virtual void OnShow()
        {
        }

        /// <summary>
        /// Runs when hiding begins.
        /// </summary>
        protected virtual void OnHide()
        {
        }

        /// <summary>
        /// The base window has no animation: it appears and goes at once.
        /// </summary>
        protected virtual IWindowAnimation GetAnimation()
        {
            return null;
        }

        /// <summary>
        /// Drops the cached animation, so the next show or hide asks GetAnimation again.
        /// </summary>
        protected void ResetAnimation()
        {
            windowAnimation = null;
        }

        /// <summary>
        /// Hides this window through the window service. Calls made while it is already hiding
        /// do nothing. Also called by name (Invoke).
        /// </summary>
        public void Hide()
        {
            if (isHiding)
            {
                return;
            }

            HFramework.Windows.HideWindow(this);
        }

        /// <summary>
        /// Starts showing; returns the length of the show animation in seconds.
        /// </summary>
        internal float StartShowing(bool animate)
        {
            isShown = true;
            OnShow();

            IWindowAnimation animation = Animation;
            return (animate && animation != null) ? animation.Show() : 0f;
        }

        /// <summary>
        /// Starts hiding and destroys the window once the hide animation has played, in unscaled
        /// time.
        /// </summary>
        internal void StartHiding(bool animate)
        {
            if (isHiding)
            {
                return;
            }

            isHiding = true;
            OnHide();

            if (OnWindowHide != null)
            {
                OnWindowHide();
            }

            IWindowAnimation animation = Animation;
            float duration = (animate && animation != null) ? animation.Hide() : 0f;

            if (duration > 0f && gameObject.activeInHierarchy)
            {
                StartCoroutine(DestroyAfter(duration));
            }
            else
            {
                Destroy(gameObject);
            }
        }

        internal void MoveToForeground()
        {
            if (OnMovingToForeground != null)
            {
                OnMovingToForeground();
            }
        }

        internal void MoveToBackground()
        {
            if (OnMovingToBackground != null)
            {
                OnMovingToBackground();
            }
        }

        private IEnumerator DestroyAfter(float delay)
        {
            yield return new WaitForSecondsRealtime(delay);
            Destroy(gameObject);
        }
    }
}
