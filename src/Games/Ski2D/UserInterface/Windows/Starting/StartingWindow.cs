/*
 * Title window that shows the logo and start button. Starting plays a DOTween sequence that moves
 * the logo and buttons off screen, brings in the top bar, restores the camera distance and then
 * closes the window. The first Open saves the camera's vertical distance, moves the camera to a
 * pre-start distance and stops it. If the replay key is present, the intro plays at once with zero
 * duration. Closing unpauses the UI and removes the key. The starting and logo-hiding animations
 * share isPlayingAnimation, the CanvasGroup's interactable flag and animatingSequence to block
 * input while one runs.
 */
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Gameplay.Cameras;
using H.Games.Ski2D.Gameplay.Characters.Player;
using H.Games.Ski2D.Gameplay.Map;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using H.Games.Ski2D.UserInterface.Buttons;

namespace H.Games.Ski2D.UserInterface.Windows.Starting
{
    public class StartingWindow : BaseWindow
    {
        [SerializeField]
        private GameObject content;
        [SerializeField]
        private GameObject startButton;
        [SerializeField]
        private GameObject gameLogo;
        [SerializeField]
        private RectTransform buttonContainerTransform;
        [SerializeField]
        private GameObject topBar;
        
        /// <summary>
        /// Set once the intro has started. Later Opens then skip the camera setup, and
        /// OnClickStartGame starts the game directly.
        /// </summary>
        private bool alreadyPlayedStartingAnimation;
        private bool isPlayingAnimation;
        
        [SerializeField]
        private float cameraDistanceBeforeStart;

        /// <summary>
        /// Camera vertical distance captured on the first Open and restored by the starting
        /// animation.
        /// </summary>
        private float cameraDistanceAfterStart;
        private Sequence animatingSequence;

        [SerializeField]
        private GameObject tutorialObject;

        public override GameObject Content
        {
            get
            {
                return this.content;
            }
        }

        public override void Open()
        {
            base.Open();

            // The starting animation drops the buttons far below the screen, so each Open puts
            // them back at the origin.
            this.buttonContainerTransform.anchoredPosition = Vector2.zero;

            ResetTweens();

            if (this.alreadyPlayedStartingAnimation == false)
            {
                this.gameLogo.SetActive(true);

                GameplayCamera gameplayCamera = SkiSingleton<GameplayCamera>.GetInstance();

                this.cameraDistanceAfterStart = gameplayCamera.YDistance;
                
                gameplayCamera.ChangePlayerVerticalDistance(this.cameraDistanceBeforeStart, BASE_ANIMATION_TIME);
                gameplayCamera.StopMoving();
            }

            // After a replay the intro starts without waiting for a click, and at zero duration.
            if (PlayerPrefs.HasKey(GameplayUIController.REPLAY_GAME_KEY) == true
                && this.alreadyPlayedStartingAnimation == false)
            {
                PlayStartingAnimation(null);
                this.alreadyPlayedStartingAnimation = true;
            }
        }

        private void ResetTweens()
        {
            this.startButton.transform.DOKill();
        }

        public override void Close()
        {
            base.Close();
            GameplayUIController uiController = this.GetComponentInParent<GameplayUIController>();
            // Setting false raises OnResume if the UI was paused.
            uiController.IsPaused = false;
            
            // Removing the key means only the first Open after a reload takes the replay path.
            if (PlayerPrefs.HasKey(GameplayUIController.REPLAY_GAME_KEY))
            {
                PlayerPrefs.DeleteKey(GameplayUIController.REPLAY_GAME_KEY);
            }
        }

        public void OnClickStartGame()
        {
            // Clicks are ignored while a starting or logo-hiding animation runs.
            if (isPlayingAnimation == true)
            {
                return;
            }

            // The first click plays the intro, whose completion closes the window. A click after
            // the intro has finished starts the player and closes the window directly.
            if (this.alreadyPlayedStartingAnimation == true
                && (this.animatingSequence == null || this.animatingSequence.IsPlaying() == false))
            {
                StartGame();
            }
            else
            {
                PlayStartingAnimation(null);
                this.alreadyPlayedStartingAnimation = true;
            }
        }

        private void StartGame()
        {
            PlayerBehaviour player = PlayerBehaviour.GetInstance();

            // StartMoving runs only if the player has not started, for example when
            // PauseController's resume has not already started it.
            if (player.AlreadyStarted == false)
            {
                player.StartMoving();
            }
            Close();
        }
        
        public void PlayStartingAnimation(UnityEngine.Events.UnityAction onFinishAction)
        {
            // Normally the logo moves for 0.5 s and the buttons for 1 s. With the replay key every
            // duration becomes 0, so the intro completes at once.
            float animationTime = BASE_ANIMATION_TIME;
            
            if (PlayerPrefs.HasKey(GameplayUIController.REPLAY_GAME_KEY) == true)
            {
                animationTime = 0.0f;
            }
            
            CanvasGroup canvasGroup = this.GetComponent<CanvasGroup>();
            // Input stays blocked until the sequence's OnComplete turns it back on.
            canvasGroup.interactable = false;

            this.isPlayingAnimation = true;

            GameplayCamera gameplayCamera = SkiSingleton<GameplayCamera>.GetInstance();
            gameplayCamera.ChangePlayerVerticalDistance(this.cameraDistanceAfterStart, animationTime);
            
            // Kills a still-playing earlier sequence before its field is replaced.
            TryStopSequenceAnimation();

            this.animatingSequence = DOTween.Sequence();

            RectTransform gameLogoTransform = this.gameLogo.GetComponent<RectTransform>();
            // The logo rises by its own height. The button tween is joined so it starts at the
            // same time, sinks to twice the screen height below and takes twice as long.
            this.animatingSequence.Append(gameLogoTransform.DOAnchorPos(new Vector2(0f, gameLogoTransform.sizeDelta.y), animationTime).SetEase(Ease.InSine));
            this.animatingSequence.Join(this.buttonContainerTransform.DOAnchorPos(new Vector2(this.buttonContainerTransform.anchoredPosition.x, -Screen.height * 2f), animationTime * 2f).SetEase(Ease.InSine));
            // The top bar slides to its anchored origin with an overshooting ease. It is appended
            // after the logo and button tweens, with a negative delay of animationTime set on its
            // tween.
            this.animatingSequence.Append(topBar.GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, animationTime).SetEase(Ease.OutBack).SetDelay(-animationTime));
            // Order on completion: re-enable input, recompute map offsets, let the camera move
            // again, run the caller's action, then Close, which also unpauses the UI.
            this.animatingSequence.OnComplete(() => {
                canvasGroup.interactable = true;

                this.isPlayingAnimation = false;

                MapController mapController = SkiSingleton<MapController>.GetInstance();
                
                mapController.CalculateOffsets();
                gameplayCamera.StartMoving();

                if (onFinishAction != null)
                {
                    onFinishAction();
                }
                
                Close();
            });
         
            // The tutorial appears halfway through the sequence's total duration; with zero
            // durations it shows almost immediately.
            StartCoroutine(EnableTutorialWithDelay(this.animatingSequence.Duration() * 0.5f));
        }
        
        private IEnumerator EnableTutorialWithDelay(float delay)
        {
            yield return new WaitForSeconds(delay);
            this.tutorialObject.SetActive(true);
        }

        /// <summary>
        /// Swaps the logo and the top bar without touching the camera or closing the window.
        /// Forward hides the logo and brings in the top bar, and backward does the reverse. Input
        /// stays blocked until the sequence completes.
        /// </summary>
        public void PlayHidingLogoAnimation(UnityEngine.Events.UnityAction onFinishAction, bool isForward)
        {
            CanvasGroup canvasGroup = this.GetComponent<CanvasGroup>();
            canvasGroup.interactable = false;

            this.isPlayingAnimation = true;

            if(isForward == true)
            {
                PlayForwardHidingLogoAnimation(onFinishAction);
            }
            else
            {
                PlayBackwardHidingLogoAnimation(onFinishAction);
            }
        }

        private void PlayForwardHidingLogoAnimation(UnityEngine.Events.UnityAction onFinishAction)
        {
            TryStopSequenceAnimation();

            this.animatingSequence = DOTween.Sequence();

            RectTransform gameLogoTransform = this.gameLogo.GetComponent<RectTransform>();
            RectTransform topBarTransform = this.topBar.GetComponent<RectTransform>();

            // Fixed timing, independent of BASE_ANIMATION_TIME: 0.125 s for the outgoing element,
            // then 0.25 s for the incoming one, 0.375 s in all.
            float fastAnimationDuration = 0.125f;

            this.animatingSequence.Append(gameLogoTransform.DOAnchorPos(new Vector2(0f, gameLogoTransform.sizeDelta.y), fastAnimationDuration).SetEase(Ease.InSine));
            this.animatingSequence.Append(topBarTransform.DOAnchorPos(Vector2.zero, 0.25f).SetEase(Ease.OutBack));
            this.animatingSequence.OnComplete(() => {
                OnFinishHidingLogoAnimation(onFinishAction);
            });
        }

        private void PlayBackwardHidingLogoAnimation(UnityEngine.Events.UnityAction onFinishAction)
        {
            TryStopSequenceAnimation();

            this.animatingSequence = DOTween.Sequence();

            RectTransform gameLogoTransform = this.gameLogo.GetComponent<RectTransform>();
            RectTransform topBarTransform = this.topBar.GetComponent<RectTransform>();

            float fastAnimationDuration = 0.125f;

            // Mirrors the forward order: the top bar first moves up by its own height, then the
            // logo returns to its origin.
            this.animatingSequence.Append(topBarTransform.DOAnchorPos(new Vector2(0f, topBarTransform.sizeDelta.y), fastAnimationDuration).SetEase(Ease.InSine));
            this.animatingSequence.Append(gameLogoTransform.DOAnchorPos(Vector2.zero, 0.25f).SetEase(Ease.OutBack));
            this.animatingSequence.OnComplete(() => {
                OnFinishHidingLogoAnimation(onFinishAction);
            });
        }

        private void OnFinishHidingLogoAnimation(UnityEngine.Events.UnityAction onFinishAction)
        {
            CanvasGroup canvasGroup = this.GetComponent<CanvasGroup>();
            canvasGroup.interactable = true;

            this.isPlayingAnimation = false;

            if(onFinishAction != null)
            {
                onFinishAction();
            }
        }

        private void TryStopSequenceAnimation()
        {
            // Only a sequence that is still playing is killed.
            if (this.animatingSequence != null && this.animatingSequence.IsPlaying() == true)
            {
                this.animatingSequence.Kill();
            }
        }
    }
}
