/*
 * Resumes by raising the pause event with false, then hides its parent pause window, and also
 * starts gameplay when that window is the starting one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace H.Internal.Windows
{
    public class ResumeButton : MonoBehaviour
    {
        public void Resume()
        {
            if (Common.HCommon.Game.OnGamePaused != null)
            {
                Common.HCommon.Game.OnGamePaused.Invoke(false, false);
            }

            var graphic = GetComponent<Graphic>();

            if(graphic != null)
            {
                // Stops further clicks on this button from resuming a second time.
                graphic.raycastTarget = false;
            }

            var window = GetComponentInParent<WindowPause>();

            if(window.IsStartingWindow)
            {
                window.UnblockRaycast();
                Common.HCommon.Game.GameplayStart();
            }

            window.Hide();
        }
    }
}
