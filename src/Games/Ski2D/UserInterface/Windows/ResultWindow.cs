/*
 * End-of-run window that reacts to the framework's restart and continue events. OnAwake subscribes
 * to both events, and OnDestroy removes the subscriptions unless the application is quitting. A
 * restart stores the replay key and reloads the scene, so the reloaded StartingWindow plays its
 * intro immediately at zero duration. A continue respawns the player through
 * PlayerRespawnController and then hides the window. Opening the window also switches to menu
 * music.
 */
using H.Common;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Gameplay.Characters.Player.Respawn;
using H.Games.Ski2D.Gameplay.Sounds;
using H.Games.Ski2D.Loading;
using H.Games.Ski2D.Translations;
using H.Games.Ski2D.UserInterface.Buttons;
using UnityEngine;
using UnityEngine.UI;

namespace H.Games.Ski2D.UserInterface.Windows
{
    public class ResultWindow : BaseWindow 
    {
        [SerializeField]
        private GameObject content;
        [SerializeField]
        private Vector3 minimizeButtonsSize;
        
        private bool isQuitting;
        
        public override GameObject Content
        {
            get
            {
                return this.content;
            }
        }
        
        protected override void OnAwake()
        {
            base.OnAwake();
            
            HCommon.Game.OnGameRestart += OnGameRestart;
            HCommon.Game.OnGameContinue += OnGameContinue;
        }

        public override void Open()
        {
            base.Open();

            SkiSingleton<SoundsController>.GetInstance().PlayMenuMusic();
        }

        public void RestartGame()
        {
            // Only the key's presence is read elsewhere, so the value 1 itself has no meaning.
            PlayerPrefs.SetInt(GameplayUIController.REPLAY_GAME_KEY, 1);
            SceneLoader sceneLoader = SkiSingleton<SceneLoader>.GetInstance();
            sceneLoader.ReloadScene();
        }
        
        public void ShareScreen()
        {
         
        }
        
        private int GetRespawnCost(PlayerRespawnController playerRespawnController)
        {
            // Uses the cost at NextRespawnId while it is inside the table and falls back to the
            // last entry after that. For example, costs {10, 20, 40} with NextRespawnId 5 give 40.
            if(playerRespawnController.NextRespawnId < playerRespawnController.respawnCosts.Length)
            {
                return playerRespawnController.respawnCosts[playerRespawnController.NextRespawnId];
            }

            return playerRespawnController.respawnCosts[playerRespawnController.respawnCosts.Length - 1];
        }

        public override void Close()
        {
            base.Close();
        }
        
        private void OnGameRestart()
        {
            RestartGame();
        }

        private void OnGameContinue()
        {
            PlayerRespawnController respawnController = SkiSingleton<PlayerRespawnController>.GetInstance();
            // Respawns before hiding the window; Close only deactivates the content.
            respawnController.Respawn();
            
            Close();
        }
        
        private void OnApplicationQuit()
        {
            isQuitting = true;
        }

        private void OnDestroy()
        {
            // OnApplicationQuit has already run by now on shutdown, so during a quit the event
            // handlers stay subscribed.
            if (isQuitting == false)
            {
                HCommon.Game.OnGameRestart -= OnGameRestart;
                HCommon.Game.OnGameContinue -= OnGameContinue;
            }
        }
    }
}
