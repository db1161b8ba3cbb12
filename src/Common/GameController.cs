/*
 * Connects game code to the HFramework services. It keeps one callback per lifecycle moment (init
 * complete, game start and end, pause, restart, continue, gameplay start and end) and invokes each
 * one, if set, from the matching public method. Awake hooks sign-in completion and the first
 * window opening, and Start begins sign-in, so init listeners run only after sign-in has finished
 * and the save caches have been cleared. A flag shared by ContinueGame, GameplayStarted and
 * CanContinue allows one continue per gameplay run.
 */
using System.Collections.Generic;
using H.Common.Analytics;
using H.Framework;
using H.Framework.PlayerSave;
using UnityEngine;
using UnityEngine.Events;

namespace H.Common
{
    public class GameController : MonoBehaviour, IGameController
    {
        /// <summary>
        /// True once ContinueGame has run in the current gameplay run; GameplayStarted clears it.
        /// </summary>
        private bool alreadyContinued;
        private UnityAction onInitComplete;
        private UnityAction onGameStarted;
        private UnityAction onGameEnded;
        private UnityAction<bool, bool> onGamePaused;
        private UnityAction onGameRestart;
        private UnityAction onGameContinue;
        private UnityAction onGameplayStart;
        private UnityAction onGameplayEnd;
        /// <summary>
        /// Set by OnApplicationQuit so OnDestroy can tell a quit apart from an ordinary destroy.
        /// </summary>
        private bool isQuitting;

        /// <summary>
        /// Each property exposes its backing field directly, so subscribers combine handlers with
        /// += and -=. A callback with no handlers is null, and the invoking method then skips it.
        /// </summary>
        public UnityAction OnInitComplete
        {
            get { return onInitComplete; }
            set { onInitComplete = value; }
        }
        public UnityAction OnGameStarted
        {
            get { return onGameStarted; }
            set { onGameStarted = value; }
        }
        public UnityAction OnGameEnded
        {
            get { return onGameEnded; }
            set { onGameEnded = value; }
        }
        public UnityAction<bool, bool> OnGamePaused
        {
            get { return onGamePaused; }
            set { onGamePaused = value; }
        }
        public UnityAction OnGameRestart
        {
            get { return onGameRestart; }
            set { onGameRestart = value; }
        }
        public UnityAction OnGameContinue
        {
            get { return onGameContinue; }
            set { onGameContinue = value; }
        }
        public UnityAction OnGameplayStart
        {
            get { return onGameplayStart; }
            set { onGameplayStart = value; }
        }
        public UnityAction OnGameplayEnd
        {
            get { return onGameplayEnd; }
            set { onGameplayEnd = value; }
        }

        #region IGameController Interface

        // ------------------------------------------------------------------------
        /// <summary>
        /// Game started (button clicked)
        /// </summary>
        public void GameStarted()
        {
            Debug.LogFormat("CommonAPI: GameStarted called.");

            // The current game wallet is saved, with false as the second argument, before
            // leaderboards are fetched and start listeners run.
            PlayerGameWalletSave gameBalance = HCommon.Save.GetGameWallet();
            HCommon.Save.SaveWallet(gameBalance, false);
            HCommon.Leaderboards.FetchLeaderboards();

            if (onGameStarted != null)
            {
                onGameStarted();
            }
        }
        // ------------------------------------------------------------------------
        /// <summary>
        /// Game ended (player dead, player out of moves, etc.)
        /// </summary>
        public void GameEnded()
        {
            Debug.LogFormat("CommonAPI: GameEnded called.");
            if (onGameEnded != null)
            {
                onGameEnded();
            }
        }
        // ------------------------------------------------------------------------
        /// <summary>
        /// Called when player resume the game
        /// </summary>
        public void GameplayStarted()
        {
            Debug.LogFormat("CommonAPI: GameplayStarted called.");
            if (onGameplayStart != null)
            {
                onGameplayStart();
            }

            // Cleared after the gameplay-start listeners run, which makes CanContinue true again.
            // For example, start, continue, start again gives CanContinue true, then false, then
            // true.
            alreadyContinued = false;
        }
        // ------------------------------------------------------------------------
        /// <summary>
        /// Called when player clicks "Home"
        /// </summary>
        public void GameplayEnded()
        {
            Debug.LogFormat("CommonAPI: GameplayEnded.");
            if (onGameplayEnd != null)
            {
                onGameplayEnd();
            }
        }

        #endregion

        private void Awake()
        {
            // Both handlers are subscribed in Awake, before Start calls SignIn, so a completion
            // raised during Start is not missed.
            HFramework.Auth.SignInHandler += SignInComplete;
            HFramework.Windows.OnFirstWindowOpened += OnFirstWindowOpened;
        }

        private void Start()
        {
            HFramework.Auth.SignIn();
        }

        private void SignInComplete()
        {
            // The framework save module is cleared first, then HCommon.Save reloads its saves,
            // then the statistics save is tagged with the online ID type. Only after that do init
            // listeners run.
            HFramework.PlayerSave.ClearSaveModule();
            HCommon.Save.ClearCachedSaves();
            H.Internal.HInternal.Save.GetProfileStatisticsSave().IDType = AnalyticsConst.VALUE_ONLINE_ID;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        private void OnFirstWindowOpened()
        {
            PauseGame(false);
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            // Only a loss of focus pauses; regaining focus raises nothing here.
            if (!hasFocus && onGamePaused != null)
            {
                PauseGame(true);
            }
        }

        /// <summary>
        /// Call All PauseGame Listeners
        /// </summary>
        public void PauseGame(bool focusLost = false)
        {
            // Listeners always receive true as the first argument. The second is true for a focus
            // loss and false for calls such as the first window opening.
            if(onGamePaused != null)
                onGamePaused(true, focusLost);
        }

        /// <summary>
        /// Call All RestartGame Listeners
        /// </summary>
        public void RestartGame()
        {
            if (onGameRestart != null)
                onGameRestart();
        }

        /// <summary>
        /// Proxy to IGameController interface 
        /// Returns true if it is already available to continue the (last?) game.
        /// This flag gets reset when the gameplay restarts.
        /// </summary>
        /// <returns></returns>
        public bool CanContinue()
        {
            return !alreadyContinued;
        }

        /// <summary>
        /// Proxy to IGameController interface - continue the (last?) game
        /// </summary>
        public void ContinueGame()
        {
            // Analytics
            string eventName = AnalyticsEventConst.GAME_CONTINUED;
            string gamePlay = AnalyticsConst.VALUE_GAMEPLAY;
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            // The logged value is the score currently shown by the gameplay interface, read before
            // the continue listeners run.
            eventParams.Add(AnalyticsConst.PARAM_VALUE, HCommon.GameplayInterface.GetScore());
            HCommon.Analytics.LogCustomEvent(eventName, gamePlay, eventParams);

            if (onGameContinue != null)
            {
                onGameContinue();
            }
            // Set after the listeners run, so a listener that checks CanContinue during
            // onGameContinue still gets true.
            alreadyContinued = true;
        }

        private void OnApplicationQuit()
        {
            isQuitting = true;
        }

        private void OnDestroy()
        {
            // On quit, Unity calls OnApplicationQuit before destroying objects, so the handlers
            // are removed only when this object is destroyed while the app keeps running.
            if (!isQuitting)
            {
                HFramework.Auth.SignInHandler -= SignInComplete;
                HFramework.Windows.OnFirstWindowOpened -= OnFirstWindowOpened;
            }
        }
    }
}
