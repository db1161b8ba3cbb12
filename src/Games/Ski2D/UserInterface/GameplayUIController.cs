/*
 * Singleton controller for the gameplay canvas. It owns the pause flag and raises OnPause or
 * OnResume on each change. It also holds the OpenedWindow reference that BaseWindow uses to keep
 * windows exclusive. It shows translated bonus text and short-lived direction arrows, and it opens
 * the result window. Awake creates the framework's gameplay interface, and Start opens the
 * framework pause window. PauseController and StartingWindow set IsPaused from outside.
 */
using H.Common;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Enums;
using H.Games.Ski2D.Translations;
using H.Games.Ski2D.UserInterface.Windows;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace H.Games.Ski2D.UserInterface
{
	public class GameplayUIController : SkiSingleton<GameplayUIController>, IuiController
	{
	    /// <summary>
	    /// ResultWindow.RestartGame stores this PlayerPrefs key before reloading the scene.
	    /// StartingWindow checks only whether it exists, runs its intro at zero duration and
	    /// deletes the key on close.
	    /// </summary>
	    public const string REPLAY_GAME_KEY = "Ski2D_replayedGame";
        public UnityAction OnPause;
	    public UnityAction OnResume;
        
	    [SerializeField]
	    private GameObject bonusInfoObject;
	    [SerializeField]
	    private GameObject arrowPrefab;
        [SerializeField]
        private ResultWindow resultWindow;
        
        /// <summary>
        /// Starts true, so gameplay counts as paused until something such as StartingWindow.Close
        /// sets it false; that first change raises OnResume.
        /// </summary>
        private bool isPaused = true;

        public bool IsPaused
        {
            get
            {
                return this.isPaused;
            }
            set
            {
                // Assigning the current value does nothing, so setting true twice raises OnPause
                // only once.
                if (this.isPaused == value)
                {
                    return;
                }

                this.isPaused = value;

                if (this.isPaused)
                {
                    if (this.OnPause != null)
                    {
                        this.OnPause.Invoke();
                    }
                }
                else
                {
                    if (this.OnResume != null)
                    {
                        this.OnResume.Invoke();
                    }
                }
            }
        }

        public bool IsOverButton { get; private set; }
        public bool InventoryIsOpened { get; private set; }

        /// <summary>
        /// True while the result window's content object is active.
        /// </summary>
        public bool IsResultWindowOpened
        {
            get { return this.resultWindow.IsOpened; }
        }

        /// <summary>
        /// Holds the last window opened through BaseWindow.Open, which closes the previous holder
        /// before replacing it.
        /// </summary>
        public IWindow OpenedWindow { get; set; }
	    
        private void Awake()
		{
            HCommon.GameplayInterface.Create(null);
		}

		private void Start()
        {
            HCommon.Windows.OpenPause(true);
        }

        public void ShowBonus(string textKey)
        {
            Text bonusText = this.bonusInfoObject.GetComponent<Text>();
            bonusText.text = TranslatedText.GetTranslatedText(textKey);
            
            // Deactivating and then reactivating makes the object run its enable logic again, even
            // when it is already showing.
            this.bonusInfoObject.SetActive(false);
            this.bonusInfoObject.SetActive(true);
        }

        public void ShowArrow(Vector2 screenPosition, DirectionType direction, float time)
        {
            // Each call creates a new arrow under this canvas and schedules its destruction after
            // the given number of seconds.
            GameObject newArrow = GameObject.Instantiate(this.arrowPrefab, this.transform);
            RectTransform arrowTransform = newArrow.GetComponent<RectTransform>();
            Vector2 arrowLocalPosition = Vector2.zero;

            RectTransform currentCanvasTransform = GetComponent<RectTransform>();

            // Passing a null camera converts the screen point as for an overlay canvas.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(currentCanvasTransform, screenPosition, null, out arrowLocalPosition);

            Vector2 canvasSize = currentCanvasTransform.sizeDelta * 0.5f;
            Vector2 arrowSize = arrowTransform.sizeDelta * 0.5f;

            // Keeps the whole arrow inside the canvas. For example, a 1080-wide canvas (half 540)
            // and a 100-wide arrow (half 50) limit x to the range -490 to 490.
            arrowLocalPosition.x = Mathf.Clamp(arrowLocalPosition.x, -canvasSize.x + arrowSize.x, canvasSize.x - arrowSize.x);
            arrowLocalPosition.y = Mathf.Clamp(arrowLocalPosition.y, -canvasSize.y + arrowSize.y, canvasSize.y - arrowSize.y);

            arrowTransform.localPosition = arrowLocalPosition;

            // Top keeps the prefab's orientation, and each case after it turns 90 degrees further
            // about z (Left 90, Bottom 180, Right 270). Any other value leaves the prefab's
            // rotation unchanged.
            switch(direction)
            {
                case DirectionType.Top:
                    arrowTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    break;
                case DirectionType.Left:
                    arrowTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
                    break;
                case DirectionType.Bottom:
                    arrowTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
                    break;
                case DirectionType.Right:
                    arrowTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, 270));
                    break;

            }

            GameObject.Destroy(newArrow, time);
        }

        public void OpenResultWindow()
        {
            // Opening through BaseWindow first closes whichever window is recorded in
            // OpenedWindow, and the framework is notified afterwards.
            this.resultWindow.Open();
            HCommon.Windows.OpenResult();
        }
        
        private void OpenShop()
        {
            HCommon.Windows.OpenInGameShop();
        }
        
        public void SetOverButton(bool isOverButton)
        {
            IsOverButton = isOverButton;
        }
	}
}
