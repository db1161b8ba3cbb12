using System.Collections;
using H.Games.Ski2D.Auxiliaries;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace H.Games.Ski2D.UserInterface
{
    public class InputController : SkiSingleton<InputController>, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Canceled means no finger down; Began lasts only until the next frame, then becomes
        /// Stationary while held; Ended marks the frame of the release.
        /// </summary>
        private TouchPhase currentPhase = TouchPhase.Canceled;
        
        public void OnPointerDown(PointerEventData eventData)
        {
            this.currentPhase = TouchPhase.Began;
            StartCoroutine(FinishBeginningTouch());
        }

        private IEnumerator FinishBeginningTouch()
        {
            // Waits one frame so readers polling GetTouchPhase see Began for exactly one frame.
            yield return null;

            // Only promotes if the touch was not released or restarted during that frame.
            if (this.currentPhase == TouchPhase.Began)
            {
                this.currentPhase = TouchPhase.Stationary;
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            this.currentPhase = TouchPhase.Ended;
            StartCoroutine(FinishEndingTouch());
        }

        private IEnumerator FinishEndingTouch()
        {
            // Ended, like Began, lasts one frame, so a release is seen once by the readers.
            yield return null;

            if (this.currentPhase == TouchPhase.Ended)
            {
                this.currentPhase = TouchPhase.Canceled;
            }
        }

        public TouchPhase GetTouchPhase()
        {
            return this.currentPhase;
        }
    }
}
