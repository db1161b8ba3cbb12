// Stand-in for Unity Ads (UnityEngine.Advertisements): supported, ready once initialized, and every ad shown plays for a second, then reports Finished.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported { get { return true; } }
        public static bool isInitialized { get; private set; }
        public static bool isShowing { get; private set; }

        public static void Initialize(string gameId, bool testMode = false)
        {
            isInitialized = true;
            Debug.Log("[UnityAds] Initialize " + gameId + (testMode ? " (test mode)" : ""));
        }

        public static bool IsReady(string placementId = null) { return isInitialized; }

        const float AdLength = 1f;

        // The ad covers the game while it plays; its result comes when it ends, as the SDK's does.
        public static void Show(string placementId = null, ShowOptions showOptions = null)
        {
            Debug.Log("[UnityAds] Show " + placementId);
            isShowing = true;
            float left = AdLength;
            Action<float, float> playing = null;
            playing = (dt, unscaledDt) =>
            {
                if ((left -= unscaledDt) > 0f) return;
                EngineHost.Updated -= playing;
                isShowing = false;
                Debug.Log("[UnityAds] " + placementId + ": Finished");
                if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(ShowResult.Finished);
            };
            EngineHost.Updated += playing;
        }
    }
}
