/*
 * Shows cross-promotion interstitials one image at a time, picking the first configured entry
 * whose image link the player has not yet seen. TryShowInterstitial goes ahead only while a pause
 * or result window is open and no interstitial window exists. It then loads the sprite and waits
 * until gameplay has ended before opening the window. Viewed links persist through
 * ViewedCrossPromo, and once every entry has been seen the record is cleared and the list starts
 * over.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using H.Common;
using H.Common.Utils;
using H.Framework.Utils;
using H.Internal.Windows;
using H.Internal;
using H.Internal.CrossPromo;

namespace H.Framework.CrossPromo
{
    public class CrossPromoService : MonoBehaviour
    {
        private UnityAction onInterstitialShown;
        private bool inGameplay;
        /// <summary>
        /// Set when an entry is picked and cleared only after its window opens, so a second
        /// TryShowInterstitial while an image loads or waits returns early.
        /// </summary>
        private bool isShowing;
        private bool isQuitting;

        public UnityAction OnInterstitialShown { get => onInterstitialShown; set => onInterstitialShown = value; }

        private void Awake()
        {
            HCommon.Game.OnGameplayStart += OnGameplayStart;
            HCommon.Game.OnGameplayEnd += OnGameplayEnd;
        }

        private void OnGameplayStart()
        {
            inGameplay = true;
        }

        private void OnGameplayEnd()
        {
            inGameplay = false;
        }

        internal void TryShowInterstitial()
        {
            if (ShouldBlockInterstitials() || isShowing)
            {
                return;
            }

            InterstitialConfig config = HFramework.Config.GetConfig<InterstitialConfig>();
            if (config == null)
            {
                Debug.LogWarning("Interstitial Config not present in config module. Will use default values");
                // A fresh instance starts with an empty ad list, so ShowInterstitials returns at
                // once and nothing is shown.
                config = ScriptableObject.CreateInstance<InterstitialConfig>();
            }

            ShowInterstitials(config, true);
        }

        private bool ShouldBlockInterstitials()
        {
            // Blocks unless a pause or result window is open, and also blocks while an
            // interstitial window is already up.
            bool isNoGameWindowOpen = HFramework.Windows.GetWindow<WindowPause>() == null && HFramework.Windows.GetWindow<WindowResult>() == null;
            bool isInterstitialWindow = HFramework.Windows.GetWindow<WindowInterstitial>() != null;

            return isNoGameWindowOpen || isInterstitialWindow;
        }

        internal void ResetInterstitials()
        {
            // Saves a default struct, whose list is null, over the stored record, so every link
            // counts as unseen again.
            ViewedCrossPromo viewedCrossPromo = new ViewedCrossPromo();
            viewedCrossPromo.SaveViewedPromos();
        }

        private void ShowInterstitials(InterstitialConfig config, bool reset = false)
        {
            // An empty list returns here.
            if (config.InterstitialAds.Count <= 0)
            {
                return;
            }

            ViewedCrossPromo viewedCrossPromo = ViewedCrossPromo.GetViewedCrossPromo();
            foreach (InterstitialElement interstitial in config.InterstitialAds)
            {
                // TryAddViewedPromo returns true only for a link not yet recorded, so the first
                // unseen entry wins; with links A and B and A already seen, B is shown and saved.
                isShowing = viewedCrossPromo.TryAddViewedPromo(interstitial.imageLink);
                if (isShowing)
                {
                    ShowInterstitial(interstitial, config.ShowCloseButtonDelay);
                    viewedCrossPromo.SaveViewedPromos();
                    return;
                }
            }

            // Every link was already seen: the record is cleared and the search runs once more
            // with reset off, so that second pass shows the first entry and cannot recurse again.
            if (reset)
            {
                ResetInterstitials();
                ShowInterstitials(config);                
            }
        }

        private void ShowInterstitial(InterstitialElement interstitial, float closeButtonDelay)
        {
            // The window opens from the sprite callback, so nothing shows until the image is
            // available.
            CachedSpritesController.GetInstance().GetSprite(interstitial.imageLink, delegate ( Sprite image)
            {
                StartCoroutine(ShowInterstitialWindow(image, interstitial.deepLink, closeButtonDelay));
            }, true);
        }

        private IEnumerator ShowInterstitialWindow(Sprite sprite, string deepLink, float closeButtonDelay)
        {
            // Waits until OnGameplayEnd has cleared inGameplay, so the window never opens during
            // gameplay.
            yield return new WaitWhile(() => inGameplay == true);

            HInternal.Windows.ShowInterstitialWindow(sprite, deepLink, closeButtonDelay);

            if (onInterstitialShown != null)
            {
                onInterstitialShown();
            }

            isShowing = false;
        }

        private void OnApplicationQuit()
        {
            isQuitting = true;
        }

        private void OnDestroy()
        {
            // Unity calls OnApplicationQuit before OnDestroy at shutdown, so the unsubscription is
            // skipped only then.
            if (!isQuitting)
            {
                HCommon.Game.OnGameplayStart -= OnGameplayStart;
                HCommon.Game.OnGameplayEnd -= OnGameplayEnd;
            }            
        }


    }
}
