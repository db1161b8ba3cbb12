/*
 * A fading pause window that doubles as the starting screen. IsStartingWindow switches between a
 * full-screen resume target with no background and the normal background with a resume button. On
 * show it turns on its raycast blocker, colors its images from the game config and becomes
 * interactive. On hide it stops taking input, while UnblockRaycast releases the blocker
 * separately.
 */
using H.Common;
using H.Framework.Config;
using UnityEngine;
using UnityEngine.UI;

namespace H.Internal.Windows
{
    public class WindowPause : WindowFade
    {
        [SerializeField] Graphic raycastBlocker = default;
        [SerializeField] GameObject background = default;
        [SerializeField] GameObject resumeFullScreenButton = default;
        [SerializeField] GameObject resumeButton = default;

        private bool isStartingWindow;
        [SerializeField] public Image[] baseColorImages = default;
        [SerializeField] public Image[] secondColorImages = default;

        public bool IsStartingWindow
        {
            get
            {
                return isStartingWindow;
            }
            // Expects the background and both resume objects to be assigned, and the UI only
            // changes when this setter runs, not from the field's default.
            set
            {
                isStartingWindow = value;

                if(value)
                {
                    background.SetActive(false);
                    resumeFullScreenButton.SetActive(true);
                    resumeButton.SetActive(false);
                }
                else
                {
                    background.SetActive(true);
                    resumeFullScreenButton.SetActive(false);
                    resumeButton.SetActive(true);
                }
            }
        }

        protected override void OnShow()
        {
            // OnHide does not turn the blocker off; UnblockRaycast does.
            raycastBlocker.raycastTarget = true;
            GameConfig config = HCommon.Config.GetGameConfig();
            SetBaseColor(config.BaseColor);
            SetSecondColor(config.SecondColor);

            TurnInteractivity(true);
        }

        public void UnblockRaycast()
        {
            raycastBlocker.raycastTarget = false;
        }

        protected override void OnHide()
        {
            TurnInteractivity(false);
        }

        private void SetBaseColor(Color baseColor)
        {
            // Null entries in either image array are skipped.
            foreach(var image in baseColorImages)
            {
                if(image != null)
                { 
                    image.color = baseColor;
                }
            }
        }

        private void SetSecondColor(Color secondColor)
        {
            foreach(var image in secondColorImages)
            {
                if(image != null)
                {
                    image.color = secondColor;
                }
            }
        }

        private void TurnInteractivity(bool isInteractive)
        {
            CanvasGroup group = GetComponent<CanvasGroup>();

            if (group != null)
            {
                group.interactable = isInteractive;
                // Turning off blocksRaycasts as well lets clicks pass through the hidden window to
                // what lies beneath it.
                group.blocksRaycasts = isInteractive;
            }
        }
    }
}
