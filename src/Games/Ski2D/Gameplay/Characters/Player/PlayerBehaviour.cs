/*
 * The player character, with a cached static instance that can be replaced, cosmetics from saved
 * state, and a run that begins on a tap. OnStart prepares input and applies the saved scarf and
 * suit. Until the run starts, Update waits for a finished touch outside UI buttons and windows.
 * After that it processes input, movement, drift (skipped while a press is held) and view on each
 * frame. A window-close event blocks the next such tap, so the tap that closes a window does not
 * also start the run. When the player is dead or the game is paused, the snow effect is hidden.
 */
using Windows = H.Common.HCommon.Windows;
using UnityEngine;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Gameconfig;
using H.Games.Ski2D.Prefabs;
using H.Games.Ski2D.UserInterface;
using H.Games.Ski2D.Gameplay.Cameras;
using H.Games.Ski2D.Gameplay.Sounds;
using H.Games.Ski2D.Tags;
using H.Games.Ski2D.Extensions;

namespace H.Games.Ski2D.Gameplay.Characters.Player
{
    public class PlayerBehaviour : CharacterBehaviour
    {
        [SerializeField]
        private PlayerInput input;

        [SerializeField]
        private GameObject snowPrefab;

        [SerializeField]
        private MeshRenderer bodyRenderer;

        public bool IsLocked { get; set; }

        private static PlayerBehaviour mInstance;
        private bool windowIsBlocked;

        /// <summary>
        /// Returns the cache when it is set; otherwise it searches the scene. Finding none returns
        /// null without caching, so the next call searches again. Finding one caches it. Finding
        /// several logs an error and returns the first without caching it.
        /// </summary>
        public static PlayerBehaviour GetInstance()
        {
            // singleton (cannot use SkiSingleton<PlayerBehaviour> because of Respawning)

            if (mInstance != null)
            {
                return mInstance;
            }

            var instances = FindObjectsOfType<PlayerBehaviour>();
            if (instances.Length == 0)
            {
                return null;
            }

            if (instances.Length == 1)
            {
                mInstance = instances[0];
                return mInstance;
            }

            Debug.LogError("More than 1 instance of singleton class: PlayerBehaviour");
            return instances[0];
        }

        /// <summary>
        /// Respawn swaps the new player in here so callers stop reaching the destroyed one.
        /// </summary>
        public static void ResetInstance(PlayerBehaviour newInstance)
        {
            mInstance = newInstance;
        }

        protected override void OnAwake()
        {
            base.OnAwake();

            // This is a static event; the matching unsubscribe in OnDestroyMethod keeps destroyed
            // players, one per respawn, from staying subscribed.
            Windows.OnWindowsClose += OnCloseWindows;
        }

        protected override void OnStart()
        {
            base.OnStart();

            input.Prepare(this);

            var prefabs = SkiSingleton<GameplayPrefabs>.GetInstance();
            var gamestate = SkiSingleton<SkiGamestateController>.GetInstance().gamestate;

            PrepareScarf(prefabs, gamestate);

            SetSuit(prefabs.suitsTextures[gamestate.CurrentSuit]);
        }

        private void PrepareScarf(GameplayPrefabs gameplayPrefabs, Ski2DSaveData gamestate)
        {
            gameplayPrefabs.scarfs.SetScarf(gamestate.CurrentScarf, this);
        }

        public void SetSuit(Texture2D suitTexture)
        {
            // sharedMaterial changes the shared material itself, so every renderer using it shows
            // the new suit.
            bodyRenderer.sharedMaterial.mainTexture = suitTexture;
        }

        public override void StartMoving()
        {
            base.StartMoving();

            var cameraController = SkiSingleton<GameplayCamera>.GetInstance();
            cameraController.StartMoving();

            // snowPrefab is optional; every use of it checks for null.
            if (snowPrefab != null)
            {
                snowPrefab.SetActive(true);
            }

            SkiSingleton<SoundsController>.GetInstance().PlayGameplayMusic();
        }

        private void Update()
        {
            if (IsDead || uiController.IsPaused)
            {
                if (snowPrefab != null)
                {
                    if (snowPrefab.activeSelf)
                    {
                        snowPrefab.SetActive(false);
                    }
                }
                return;
            }

            if (CanMove && !uiController.IsPaused)
            {
                input.ProcessMovementInput();
                UpdateMovement();

                if (!input.isMouseDown)
                {
                    movement.UpdateDriftVelocity();
                }

                UpdateView();
            }
            else
            {
                // Reached only while the player cannot move. The run starts when a touch is
                // released, the player is unlocked and not yet started, the touch is not over a
                // button, and no window is open.
                if (!IsLocked && !AlreadyStarted)
                {
                    if (input.GetTouchPhase() == TouchPhase.Ended)
                    {
                        if (false == HasOpenedPauseWindow())
                        {
                            if (false == uiController.IsOverButton)
                            {
                                if (false == Windows.HasAnyWindowOpened())
                                {
                                    // If a window closed since the last tap, this tap is swallowed
                                    // and the flag cleared; the next tap starts the run.
                                    if (windowIsBlocked)
                                    {
                                        windowIsBlocked = false;
                                    }
                                    else
                                    {
                                        StartMoving();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private bool HasOpenedPauseWindow()
        {
            return Windows.HasAnyWindowOpened();
        }

        public void OnStartFirstJump()
        {
            // The first-jump pair switches the hierarchy between the TopCollider and Player
            // layers, passing the Ski layer as a second argument to both calls.
            gameObject.SetLayerInChildren(LayerMask.NameToLayer(LayersManager.layers[LayersType.TopCollider]), LayerMask.NameToLayer(LayersManager.layers[LayersType.Ski]));
        }

        public void OnEndFirstJump()
        {
            gameObject.SetLayerInChildren(LayerMask.NameToLayer(LayersManager.layers[LayersType.Player]), LayerMask.NameToLayer(LayersManager.layers[LayersType.Ski]));
        }

        protected override void OnDestroyMethod()
        {
            base.OnDestroyMethod();

            Windows.OnWindowsClose -= OnCloseWindows;
        }

        private void OnCloseWindows()
        {
            windowIsBlocked = true;
        }
    }
}
