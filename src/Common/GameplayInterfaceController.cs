/*
 * Runs the in-game overlay. Create applies the game's font, colours and currency icon, resets the
 * score to 0 and shows the overlay. HCommon.Game events then show it on start and continue and
 * hide it on end. Between a game's start and end, it follows soft-currency changes from
 * HCommon.Shop. The score text doubles as the score store, since GetScore parses it back.
 */
using H.Common.Analytics;
using H.Framework;
using H.Framework.Utils;
using H.Internal.Windows;
using UnityEngine;
using UnityEngine.UI;
using H.Framework.Config;
using H.Internal;

namespace H.Common
{
    public class GameplayInterfaceController : Singleton<GameplayInterfaceController>, IGameplayInterface
    {
        private Transform canvasTransform;
        [SerializeField]
        private Text scoreField;
        [SerializeField]
        private Image[] colorizedImages;
        [SerializeField]
        private Font defaultFont;
        private Font gameFont;
        [SerializeField]
        private DorraniaSoftCurrencyCounter softCurrencyCounter;
        private string configuredGame;
        private bool isQuitting;

        private void Awake()
        {
            canvasTransform = this.transform;
        }

        private void Start()
        {
            HCommon.Game.OnGameStarted += Show;
            HCommon.Game.OnGameContinue += Show;

            // Show and StartTracking are both attached to OnGameStarted, so a start shows the
            // overlay and begins currency tracking, while a continue only shows it.
            HCommon.Game.OnGameStarted += StartTracking;

            HCommon.Game.OnGameEnded += Hide;
            HCommon.Game.OnGameEnded += StopTracking;

            HInternal.Scenes.OnSceneLoaded += OnSceneLoaded;
        }

        private void StartTracking()
        {
            // The counter is filled from the current balance before subscribing, so it is correct
            // even if no update event arrives.
            UpdateCurrencyCounter(HCommon.Shop.GetSoftCurrency());
            HCommon.Shop.OnSoftCurrencyUpdate += UpdateCurrencyCounter;
        }

        private void StopTracking()
        {
            HCommon.Shop.OnSoftCurrencyUpdate -= UpdateCurrencyCounter;
        }

        private void OnSceneLoaded(string sceneName)
        {
        }

        #region IGameplayInterface Interface

        /// <summary>
        /// Create canvas
        /// </summary>
        public void Create(Font font)
        {
            gameFont = font;
            // A null font falls back to defaultFont for display, but gameFont keeps the null, so
            // GetGameFont then returns null.
            if (gameFont == null)
            {
                SetFont(defaultFont);
            }
            else
            {
                SetFont(gameFont);
            }

            GameConfig gameConfig = HCommon.Config.GetGameConfig();
            // The game name is recorded here; Show later acts only while the current game config
            // has this same name.
            configuredGame = HCommon.Config.GetGameConfig().GameName;

            ColorizeInterface(gameConfig);
            BuildCurrencyCounter(gameConfig);
            UpdateScore(0);
            Show();
        }

        /// <summary>
        /// Returns font set in game interface
        /// </summary>
        public Font GetGameFont()
        {
            return gameFont;
        }

        private void SetFont(Font font)
        {
            // The true argument includes inactive children, so text hidden by SetChildActive still
            // gets the font.
            Text[] textFields = GetComponentsInChildren<Text>(true);

            // set font
            foreach(Text text in textFields)
            {
                text.font = font;
            }
        }

        private void ColorizeInterface(GameConfig gameConfig)
        {
            Color topBarColor = gameConfig.TopBarColor;

            // Every Text under this object, including inactive ones, takes the top bar colour;
            // only the images listed in colorizedImages take the base colour.
            Text[] textFields = GetComponentsInChildren<Text>(true);
            foreach (Text text in textFields)
            {
                text.color = topBarColor;
            }

            foreach (Image image in colorizedImages)
            {
                image.color = gameConfig.BaseColor;
            }
        }

        private void BuildCurrencyCounter(GameConfig gameConfig)
        {
            // set currency icon
            softCurrencyCounter.Icon.sprite = gameConfig.EconomyConfig.SoftCurrencyIcon;
        }

        private void UpdateCurrencyCounter(long currencyValue)
        {
            softCurrencyCounter.Field.text = currencyValue.ToString("0");
        }

        /// <summary>
        /// Show gameplay interface
        /// </summary>
        public void Show()
        {
            if (HCommon.Config.GetGameConfig().GameName == configuredGame)
            {
                // While a result window exists, the overlay stays hidden even if a start or
                // continue arrives.
                if(HInternal.Windows.GetWindow<WindowResult>() == null)
                {
                    SetChildActive(true);
                }
            }
        }

        /// <summary>
        /// Hide gameplay interface
        /// </summary>
        public void Hide()
        {
            SetChildActive(false);
        }

        /// <summary>
        /// Sets child active
        /// </summary>
        private void SetChildActive(bool isActive)
        {
            // Only the direct children are toggled, never this object itself, so this component
            // stays active and keeps receiving events while the overlay is hidden.
            for (int i = 0; i < canvasTransform.childCount; i++)
            {
                canvasTransform.GetChild(i).gameObject.SetActive(isActive);
            }
        }

        /// <summary>
        /// Show updated score on the gameplay interface
        /// </summary>
        public void UpdateScore(long score)
        {
            // The "0" format writes the whole number with no group separators, for example 4200
            // becomes "4200", which GetScore parses back to 4200.
            scoreField.text = score.ToString("0");
        }

        /// <summary>
        /// Get current score on the gameplay interface
        /// </summary>
        public long GetScore()
        {
            long currentScore = 0;
            // If the text does not parse, TryParse sets currentScore to 0, so an empty or
            // non-numeric field reads as 0.
            long.TryParse(scoreField.text, out currentScore);
            return currentScore;
        }

        #endregion

        private void OnApplicationQuit()
        {
            isQuitting = true;
        }

        private void OnDestroy()
        {
            if (!isQuitting)
            {
                StopListening();
            }
        }

        private void StopListening()
        {
            HCommon.Game.OnGameStarted -= Show;
            HCommon.Game.OnGameContinue -= Show;

            HCommon.Game.OnGameStarted -= StartTracking;

            HCommon.Game.OnGameEnded -= Hide;
            HCommon.Game.OnGameEnded -= StopTracking;

            // The currency handler is removed here too, covering a destroy that happens between a
            // game's start and end.
            HCommon.Shop.OnSoftCurrencyUpdate -= UpdateCurrencyCounter;

            HInternal.Scenes.OnSceneLoaded -= OnSceneLoaded;
        }
    }
}
