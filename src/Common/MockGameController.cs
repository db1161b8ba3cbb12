/*
 * IGameController whose lifecycle methods all have empty bodies. Its callback properties store any
 * assigned handlers, but no method here invokes them, so listeners never run.
 */
using H.Framework;
using UnityEngine;
using UnityEngine.Events;

namespace H.Common
{
    public class MockGameController : MonoBehaviour, IGameController
    {
        public UnityAction OnInitComplete { get; set; }
        public UnityAction OnGameStarted { get; set; }
        public UnityAction OnGameplayStarted { get; set; }
        public UnityAction OnGameEnded { get; set; }
        public UnityAction<bool, bool> OnGamePaused { get; set; }

        public void GameEnded()
        {
        }

        public void GameplayEnded()
        {
        }

        public void GameplayStarted()
        {
        }

        public void GameStarted()
        {
        }

        public void RestartGame()
        {
        }

        public UnityAction OnGameRestart { get; set; }

        public bool CanContinue()
        {
            // Always false, so through this controller a continue is never offered.
            return false;
        }

        public void ContinueGame()
        {
        }

        public UnityAction OnGameContinue { get; set; }
        public UnityAction OnGameplayStart { get; set; }
        public UnityAction OnGameplayEnd { get; set; }
        /// <summary>
        /// Accepts the same focusLost default as GameController but raises no pause.
        /// </summary>
        public void PauseGame(bool focusLost = false)
        {
        }
    }
}
