/*
 * The end-of-game result window. On show it colors images and texts from the game config and fills
 * in the current and best scores. It also resets the time scale to normal, hides the gameplay
 * interface, applies the gameplay font to every child text and starts watching for a continue.
 * When destroyed outside of app shutdown, it ends gameplay unless the player continued.
 */
using UnityEngine;
using UnityEngine.UI;
using H.Common;
using H.Framework.Config;

namespace H.Internal.Windows
{
    public class WindowResult : WindowFade
    {
        [SerializeField] Image[] baseColorImages = default;
        [SerializeField] Text[] resultScreenColorTexts = default;
        [SerializeField] Image[] resultScreenColorImages = default;
        [SerializeField] Text currentScoreField = default;
        [SerializeField] Text bestScoreField = default;
        [HideInInspector] public bool isContinued;

        bool isQuitting = false;

        protected override void OnShow()
        {
            base.OnShow();
            GameConfig config = HCommon.Config.GetGameConfig();
            SetImagesColor(baseColorImages, config.BaseColor);
            SetTextsColor(resultScreenColorTexts, config.ResultScreenColor);
            SetImagesColor(resultScreenColorImages, config.ResultScreenColor);

            GameSaveData save = HCommon.Save.GetLocalGameSave<GameSaveData>();

            // The "0" format prints a whole number, so a score of 12.4 would show as 12.
            bestScoreField.text = save.GetBestScore().ToString("0");
            currentScoreField.text = HCommon.GameplayInterface.GetScore().ToString("0");

            HCommon.Game.OnGameContinue += OnContinueGame;

            // Restores normal time in case the game was slowed or stopped before this window
            // showed.
            Time.timeScale = 1f;

            HCommon.GameplayInterface.Hide();

            Font font = HCommon.GameplayInterface.GetGameFont();

            if (font != null)
            {
                SetFont(font);
            }
        }

        private void SetFont(Font font)
        {
            // Passing true includes inactive children, so texts shown later get the font too.
            Text[] texts = this.GetComponentsInChildren<Text>(true);
            
            foreach(Text text in texts)
            {
                text.font = font;
            }
        }

        private void SetImagesColor(Image[] images, Color color)
        {
            foreach(Image image in images)
            {
                if (image != null)
                {
                    image.color = color;
                }
            }
        }

        private void SetTextsColor(Text[] texts, Color color)
        {
            foreach(Text text in texts)
            {
                if (text != null)
                {
                    text.color = color;
                }
            }
        }

        private void OnContinueGame()
        {
            isContinued = true;
        }

        void OnApplicationQuit()
        {
            isQuitting = true;
        }

        private void OnDestroy()
        {
            // OnApplicationQuit runs before objects are destroyed on quit, so shutting down skips
            // unsubscribing and ending gameplay.
            if(!isQuitting)
            {
                HCommon.Game.OnGameContinue -= OnContinueGame;
                // Gameplay ends here only if no continue event arrived while this window was
                // subscribed.
                if (!isContinued)
                {
                    Common.HCommon.Game.GameplayEnded();
                }
            }
        }
    }
}
