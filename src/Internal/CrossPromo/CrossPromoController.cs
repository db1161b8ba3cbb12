/*
 * Shows a cross-promo interstitial once enough unscaled time has built up, and carries that time
 * across sessions in PlayerPrefs. Start restores the saved count and Update adds frame time; both
 * then call TryShowInterstitial. Any interstitial reported through OnInterstitialShown resets the
 * count to zero. OnDisable writes the running count back so that a later session resumes from it.
 */
using H.Common;
using H.Framework;
using H.Framework.CrossPromo;
using UnityEngine;

namespace H.Internal.CrossPromo
{
    public class CrossPromoController : MonoBehaviour
    {
        const string INTERSTITIAL_COUNTDOWN = "interstitialCountdownKey";

        float interstitialCountdown;
        bool firstShow = true;

        InterstitialConfig config;
        InterstitialConfig Config
        {
            get
            {
                // The lookup is retried on every access for as long as it returns null.
                if (config == null)
                {
                    config = HFramework.Config.GetConfig<InterstitialConfig>();
                }
                return config;
            }
        }

        bool isQuitting;

        void Awake()
        {
            HCommon.CrossPromo.OnInterstitialShown += OnInterstitialShown;
        }

        void OnInterstitialShown()
        {
            interstitialCountdown = 0f;
            PlayerPrefs.SetFloat(INTERSTITIAL_COUNTDOWN, 0f);
        }

        void Start()
        {
            interstitialCountdown = 0f;
            if (PlayerPrefs.HasKey(INTERSTITIAL_COUNTDOWN))
            {
                interstitialCountdown = PlayerPrefs.GetFloat(INTERSTITIAL_COUNTDOWN);
            }
            TryShowInterstitial();
        }

        void TryShowInterstitial()
        {
            // firstShow is not persisted, so each new instance measures the restored count against
            // the first delay. With ShowInterstitialDelay 30 and BetweenInterstitialDelay 60, the
            // first show comes at 30 seconds and later shows come 60 seconds apart.
            float targetTime = firstShow ? Config.ShowInterstitialDelay : Config.BetweenInterstitialDelay;
            if (interstitialCountdown >= targetTime)
            {
                firstShow = false;

                HCommon.CrossPromo.ShowInterstitial();
                interstitialCountdown = 0f;
                PlayerPrefs.SetFloat(INTERSTITIAL_COUNTDOWN, 0f);
            }
        }

        void Update()
        {
            // Unscaled time keeps the count running while Time.timeScale is zero.
            interstitialCountdown += Time.unscaledDeltaTime;
            TryShowInterstitial();
        }

        void OnDisable()
        {
            PlayerPrefs.SetFloat(INTERSTITIAL_COUNTDOWN, interstitialCountdown);
        }

        void OnApplicationQuit()
        {
            isQuitting = true;
        }

        void OnDestroy()
        {
            // Unity calls OnApplicationQuit before OnDestroy on quit, so the unsubscribe is
            // skipped during quit.
            if (!isQuitting) {
                HCommon.CrossPromo.OnInterstitialShown -= OnInterstitialShown;
            }
        }
    }
}
