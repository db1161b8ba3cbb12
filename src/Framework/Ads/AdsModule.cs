/*
 * Wraps Unity Ads for rewarded videos. Initialization reads the game ID from AdsConfig and runs in
 * test mode on debug builds. While no ID is set or ads are unsupported, it returns without marking
 * itself initialized, so later calls try again. ShowRewardedVideo shows the video when an ad is
 * ready and ads are initialized, and waits frame by frame for initialization when an ad is ready
 * but ads are not initialized. Otherwise it only starts initialization. isPlaying blocks a second
 * show until the result callback clears it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using System;
using H.Framework;
using H.Framework.Config;

namespace H.Framework.Ads {
    public class AdsModule : MonoBehaviour, IModule {
        private bool isInitialized = false;
        private bool isPlaying = false;
        public bool IsReady => Advertisement.IsReady();

        private void Start() {
            InitializeModule();
        }

        public void InitializeModule() {
            if (isInitialized) {
                return;
            }
            string gameId = GetGameId();
            if (string.IsNullOrEmpty(gameId) || !Advertisement.isSupported) {
                return;
            }

            bool testMode = Debug.isDebugBuild;
            Advertisement.Initialize(gameId, testMode);
            isInitialized = true;
        }

        private string GetGameId() {
            AdsConfig adsConfig = HFramework.Config.GetConfig<AdsConfig>();
            if (adsConfig == null || string.IsNullOrEmpty(adsConfig.AdsGameId)) {
                return string.Empty;
            }

            return adsConfig.AdsGameId;
        }

        public void ShowRewardedVideo(Action<ShowResult> resultCallback) {
            if (!Advertisement.isSupported || Advertisement.isShowing) {
                return;
            }

            if (!IsReady) {
                // Nothing is shown and the caller's callback is not called here; a later call has
                // to try again.
                InitializeModule();
            } else if (Advertisement.isInitialized) {
                StartRewardedVideo(resultCallback);
            } else {
                StartCoroutine(TryShowRewardedVideo(resultCallback));
            }
        }

        IEnumerator TryShowRewardedVideo(Action<ShowResult> resultCallback) {
            yield return null;
            while (!Advertisement.isInitialized) {
                InitializeModule();
                yield return null;
            }
            // Both conditions are checked again after waiting, since readiness or another show may
            // have changed in the meantime.
            if (!Advertisement.isShowing && IsReady) {
                StartRewardedVideo(resultCallback);
            }
        }

        private void StartRewardedVideo(Action<ShowResult> resultCallback) {
            if (isPlaying) {
                return;
            }

            isPlaying = true;
            ShowOptions showOptions = new ShowOptions();
            // Combining makes a new delegate, so the caller's callback runs first and
            // RewardedVideoResult then clears isPlaying, whatever the result.
            resultCallback += RewardedVideoResult;
            showOptions.resultCallback = resultCallback;
            Advertisement.Show("rewardedVideo", showOptions);
        }

        private void RewardedVideoResult(ShowResult result) {
            isPlaying = false;
            switch (result) {
                case ShowResult.Failed:
                    break;
                case ShowResult.Skipped:
                    break;
            }
        }
    }
}
