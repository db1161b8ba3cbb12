/*
 * Hides the pause button while the game is paused and shows it again on continue, and passes its
 * clicks to the game's pause call.
 */
using UnityEngine;

namespace H.Internal.Windows
{
    public class PauseButton : MonoBehaviour
    {
        void Start()
        {
            H.Common.HCommon.Game.OnGamePaused += OnPause;
            H.Common.HCommon.Game.OnGameContinue += OnGameContinue;
        }

        public void PauseGame()
        {
            H.Common.HCommon.Game.PauseGame();
        }

        void OnPause(bool isPaused, bool focusLost)
        {
            gameObject.SetActive(!isPaused);
        }

        void OnGameContinue()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Unsubscribing here rather than in OnDisable keeps the handlers alive while the object is
        /// inactive, so OnGameContinue can still reactivate it.
        /// </summary>
        void OnDestroy()
        {
            StopListening();
        }

        void StopListening()
        {
            H.Common.HCommon.Game.OnGamePaused -= OnPause;
            H.Common.HCommon.Game.OnGameContinue -= OnGameContinue;
        }
    }
}
