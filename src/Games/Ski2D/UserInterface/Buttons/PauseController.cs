/*
 * Keeps the gameplay UI's pause state in step with the framework's pause event. Awake subscribes
 * OnFrameworkPause to HCommon.Game.OnGamePaused. A pause opens the framework pause window and
 * marks the UI paused, unless it is already paused or the result window is open. A resume clears
 * the UI pause flag and starts the player if it has not started yet. The GameplayUIController is
 * found in a parent on first use and cached.
 */
using H.Common;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Gameplay.Characters.Player;
using UnityEngine;

namespace H.Games.Ski2D.UserInterface.Buttons
{
    public class PauseController : MonoBehaviour
    {
        private GameplayUIController uiController;
        private bool isQuitting;
        /// <summary>
        /// Found lazily rather than in Awake, and searched for again whenever the cached reference
        /// is null.
        /// </summary>
        private GameplayUIController UiController
        {
            get
            {
                if (uiController == null)
                {
                    uiController = GetComponentInParent<GameplayUIController>();
                }
                
                return uiController;
            }
        }
        
        private void Awake()
        {
            HCommon.Game.OnGamePaused += OnFrameworkPause;
        }

        private void OnFrameworkPause(bool isPaused, bool focusLost)
        {
            PlayerBehaviour player = PlayerBehaviour.GetInstance();

            if (isPaused)
            {
                // Ignores the framework pause while already paused, so the pause window is not
                // opened twice, or while the result window is showing.
                if (UiController.IsPaused == false && UiController.IsResultWindowOpened == false)
                {
                    SetPause();
                }
            }
            else
            {
                // Setting false raises GameplayUIController.OnResume only if the UI was paused
                // before.
                UiController.IsPaused = false;

                if (player.AlreadyStarted == false)
                {
                    player.StartMoving();
                }
                
            }
        }

        private void SetPause()
        {
            HCommon.Windows.OpenPause(false);
            UiController.IsPaused = true;
        }
        
        private void OnApplicationQuit()
        {
            isQuitting = true;
        }

        private void OnDestroy()
        {
            // Unity calls OnApplicationQuit before OnDestroy on shutdown, so during a quit the
            // handler is left subscribed.
            if (isQuitting == false)
            {
                HCommon.Game.OnGamePaused -= OnFrameworkPause;
            }
        }
    }
}
