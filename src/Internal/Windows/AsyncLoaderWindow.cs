/*
 * A loader window that hides itself after hideAfter seconds, or when the application loses focus
 * if hideOnFocusLost is set. It stays transparent for its first frame after showing.
 */
using System.Collections;
using System.Collections.Generic;
using H.Framework.Windows;
using UnityEngine;

namespace H.Internal.Windows
{
    public class AsyncLoaderWindow : Window
    {
        [SerializeField]
        float hideAfter = 3f;

        [SerializeField]
        bool hideOnFocusLost = true;

        protected override void OnShow() {
            base.OnShow();
            // Invoke runs on scaled time, so a timeScale of zero holds the window open.
            Invoke("Hide", hideAfter);
            StartCoroutine(ShowInNextFrame());
        }

        IEnumerator ShowInNextFrame()
        {
            // The object needs a CanvasGroup for this to work.
            CanvasGroup canvasGroup = this.GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0;
            // Alpha stays 0 for the frame in which the window is shown and returns to 1 on the
            // next frame.
            yield return null;
            canvasGroup.alpha = 1;
        }

        void OnApplicationFocus(bool focus) {
            if (hideOnFocusLost && !focus) {
                Hide();
            }
        }
    }
}
