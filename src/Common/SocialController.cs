/*
 * Bridges Facebook login to the framework auth and the Graph API. Awake subscribes to the
 * framework's Facebook sign-in event. When that event fires, requests for the name and a 256-pixel
 * square picture are started, the profile statistics save is marked with the Facebook ID type, and
 * the completion callback gets the first-time flag. The replies arrive later through their own
 * callbacks. On success, each callback passes one string to the listener set through the matching
 * property. On an error, it logs and stops.
 */
using System.Collections.Generic;
using H.Common.Analytics;
using UnityEngine;
using UnityEngine.Events;
using Facebook.Unity;
using Facebook.MiniJSON;
using H.Framework;
using H.Internal;

namespace H.Common {
    public class SocialController : MonoBehaviour, ISocialController {
        public UnityAction<bool> OnLogInFBCompleted {
            get => onLogInFBCompleted;
            set => onLogInFBCompleted = value;
        }
        public UnityAction<string> OnFBNameFetched {
            get => onFBNameFetched;
            set => onFBNameFetched = value;
        }
        public UnityAction<string> OnFBPictureFetched {
            get => onFBImageFetched;
            set => onFBImageFetched = value;
        }
        /// <summary>
        /// Unlike the other callbacks, this one is not stored here; it reads and writes the
        /// framework auth's sign-out handler directly.
        /// </summary>
        public UnityAction OnSignOut {
            get => Framework.HFramework.Auth.SignOutHandler;
            set => Framework.HFramework.Auth.SignOutHandler = value;
        }
        private UnityAction<string> onFBNameFetched;
        private UnityAction<string> onFBImageFetched;
        private UnityAction<bool> onLogInFBCompleted;

        public void LogInFacebook() {
            HFramework.Auth.SignInFacebook();
        }
        
        public void FetchProfilePicture() {
            FB.API("/me?fields=picture.type(square).width(256).height(256)", HttpMethod.GET, OnFBGetPicture);
        }

        public void FetchProfileName() {
            FB.API("/me?fields=name", HttpMethod.GET, OnFBGetName);
        }

        public bool IsFBLoggedIn() {
            return HFramework.Auth.IsFBAuthenticated;
        }

        public void LogOutFacebook() {
            HFramework.Auth.SignOut();
        }

        private void Awake() {
            // Subscribing in Awake means sign-ins that complete before this component wakes are
            // not seen.
            HFramework.Auth.SignInFBHandler += OnFbSignInCompleted;
        }

        private void OnFbSignInCompleted(bool firstTimeSignIn) {
            FetchProfileName();
            FetchProfilePicture();
            // Set before the completion callback runs, so a listener already sees the Facebook ID
            // type in the save.
            HInternal.Save.GetProfileStatisticsSave().IDType = AnalyticsConst.VALUE_FACEBOOK_ID;
            // The name and picture requests have only just been started, so listeners here cannot
            // rely on either having arrived.
            onLogInFBCompleted?.Invoke(firstTimeSignIn);
        }

        /// <summary>
        /// Walks picture, then data, then url in the parsed reply; an error reply is logged and
        /// passes no url on.
        /// </summary>
        private void OnFBGetPicture(IGraphResult result) {
            if (!string.IsNullOrEmpty(result.Error)) {
                Debug.LogErrorFormat("Facebook picture request failed: {0}", result.Error);
                return;
            }
            var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
            dict = dict["picture"] as Dictionary<string, object>;
            dict = dict["data"] as Dictionary<string, object>;
            string url = dict["url"].ToString();
            onFBImageFetched?.Invoke(url);
        }

        private void OnFBGetName(IGraphResult result) {
            if (!string.IsNullOrEmpty(result.Error)) {
                Debug.LogErrorFormat("Facebook name request failed: {0}", result.Error);
                return;
            }
            var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
            onFBNameFetched?.Invoke(dict["name"].ToString());
        }
    }
}
