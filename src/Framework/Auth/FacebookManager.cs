/*
 * Runs the Facebook login for sign-in through one lazily created instance that holds the latest
 * success and error callbacks. If the SDK is not initialized yet, the call starts FB.Init, and the
 * login request is sent later from HandleInit. Otherwise it activates the app and requests the
 * login at once. The result handler either reports a cancel or an error to the error callback and
 * opens an error window, or passes the access token string to the success callback.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Events;
using H.Framework.Utils;

namespace H.Framework.Auth
{
    internal class FacebookManager : MonoBehaviour
    {
        /// <summary>
        /// This field is static, so every caller shares one GameObject, and the callbacks from a
        /// later call replace those from an earlier one.
        /// </summary>
        private static FacebookManager instance;
        private UnityAction<string> onFBSignInHandler;
        private UnityAction<string> onFBSignInErrorHandler;

        internal static void SignInFacebook(UnityAction<string> errorHandler, UnityAction<string> onFacebookSignInHandler = null)
        {
            Init();
            instance.onFBSignInHandler = onFacebookSignInHandler;
            instance.onFBSignInErrorHandler = errorHandler;

            // When IsFBInitialized returns false, it has already started initialization, and
            // HandleInit sends the login request by itself.
            if (instance.IsFBInitialized())
            {
                var permissions = new List<string>();
                permissions.Add("public_profile");
                permissions.Add("email");
                permissions.Add("user_friends");
                FB.LogInWithReadPermissions(permissions, instance.HandleLogInResult);
            }
        }

        private static void Init()
        {
            if (instance == null)
            {
                var go = new GameObject("FacebookAuthorizer");
                instance = go.AddComponent<FacebookManager>();
                go.AddComponent<DontDestroyOnLoad>();
            }

        }

        internal bool IsFBInitialized()
        {
            if (!FB.IsInitialized)
            {
                FB.Init(this.HandleInit, this.HandleHideUnity);
                return false;
            }
            else
            {

                FB.ActivateApp();
                return true;
            }
        }

        public static void SignOutFacebook()
        {
            if (FB.IsLoggedIn)
                FB.LogOut();
        }

        private void HandleInit()
        {
            FB.ActivateApp();

            var permissions = new List<string>();
            permissions.Add("public_profile");
            permissions.Add("email");
            permissions.Add("user_friends");
            FB.LogInWithReadPermissions(permissions, instance.HandleLogInResult);
        }

        /// <summary>
        /// The error window opens in addition to the error callback, for both a cancel and a login
        /// error.
        /// </summary>
        private void HandleLogInResult(ILoginResult result)
        {
            if (result.Cancelled)
            {
                Debug.LogErrorFormat("Facebook log in canceled. Exception: {0}", result.Error);
                HUtils.DispatchHandler(onFBSignInErrorHandler, result.Error);
                H.Common.HCommon.Windows.OpenError(
                            "Facebook Error",
                            FirebaseAuthService.FB_SIGNIN_ERROR,
                            null,
                            () => { }
                        );
            }
            else if (IsFBLogInError(result))
            {
                Debug.LogErrorFormat("Facebook login finished with error: {0}", result.Error);
                HUtils.DispatchHandler(onFBSignInErrorHandler, result.Error);
                H.Common.HCommon.Windows.OpenError(
                            "Facebook Error",
                            FirebaseAuthService.FB_SIGNIN_ERROR,
                            null,
                            () => { }
                        );
            }
            else
            {
                if (onFBSignInHandler != null)
                {
                    // Once a login succeeds, the error callback is dropped while the success
                    // callback stays set. When no success callback was given, a successful login
                    // does nothing further.
                    onFBSignInErrorHandler = null;
                    onFBSignInHandler(result.AccessToken.TokenString);
                }
            }
        }

        private static bool IsFBLogInError(ILoginResult result)
        {
            // A result that carries a token counts as success even if it also carries error text.
            return result.Error != string.Empty && result.AccessToken == null;
        }

        /// <summary>
        /// Freezes game time while the Facebook UI hides the game, and sets it back to 1 when the
        /// game is shown again, whatever the scale was before.
        /// </summary>
        private void HandleHideUnity(bool isUnityShown)
        {
            if (isUnityShown)
            {
                Time.timeScale = 1;
            }
            else
            {
                Time.timeScale = 0;
            }
        }
    }
}
