/*
 * Handles player sign-in through Firebase Authentication, where a player is either a Firebase user
 * (anonymous or Facebook) or an offline user whose GUID is kept in PlayerPrefs. Awake binds to the
 * default FirebaseAuth instance, and SignIn then picks between the existing user, offline mode and
 * anonymous sign-in. When HandleTaskWarning flags an anonymous sign-in, the player goes offline
 * and a coroutine retries every authRetryTimer seconds; a later success merges the offline save
 * into the new account. Facebook sign-in either links the credential to the current user or signs
 * in as the Facebook user, merging the previous uid's save. Results reach callers only through the
 * UnityAction properties.
 */
using Facebook.Unity;
using Firebase.Auth;
using H.Common;
using H.Common.Analytics;
using H.Framework.PlayerSave;
using H.Framework.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

namespace H.Framework.Auth
{
    internal class FirebaseAuthService : MonoBehaviour, IAuthService
    {
        /// <summary>
        /// Text of the error window opened by LinkFacebookAccount and LogInFacebookAccount when a
        /// Facebook step fails.
        /// </summary>
        public static string FB_SIGNIN_ERROR = "Could not connect to Facebook. Check Your internet connection";

        /// <summary>
        /// PlayerPrefs key whose int 1 marks offline mode; AnonAuthCompleted and
        /// LogInFacebookAccount delete it on success.
        /// </summary>
        private const string OFFLINE_FLAG_KEY = "hasOfflineUser";
        /// <summary>
        /// PlayerPrefs key for the GUID made by GetOfflineProfile; nothing here deletes it, so
        /// every offline period reuses the same uid.
        /// </summary>
        private const string OFFLINE_UID = "offlineUID";

        /// <summary>
        /// Seconds TryAuthAnon waits before each anonymous sign-in retry; public, so it can be set
        /// in the inspector.
        /// </summary>
        public float authRetryTimer = 15f;

        private FirebaseAuth auth;

        private UnityAction onSignIn;
        private UnityAction<string> onSignInFromOffline;
        private UnityAction<bool> onSignInFB;
        private UnityAction<string> onFBMerge;
        private UnityAction onSignOut;
        private UnityAction<string> signInError;
        private UnityAction<string> signInFBError;

        /// <summary>
        /// Uid whose save MergeAccountsFromFB folds into the Facebook account; set just before
        /// SignInWithCredentialAsync and emptied once merged.
        /// </summary>
        private string oldUidToMerge;

        public bool IsOffline
        {
            get { return IsOfflineAuth(); }
        }

        public UnityAction OnSignIn
        {
            get { return onSignIn; }
            set { onSignIn = value; }
        }

        public UnityAction<bool> OnSignInFB
        {
            get { return onSignInFB; }
            set { onSignInFB = value; }
        }

        public UnityAction<string> OnFBMerge
        {
            get { return onFBMerge; }
            set { onFBMerge = value; }
        }

        public UnityAction OnSignOut
        {
            get { return onSignOut; }
            set { onSignOut = value; }
        }

        public UnityAction<string> OnSignInAnonError
        {
            get { return signInError; }
            set { signInError = value; }
        }

        public UnityAction<string> OnSignInFBError
        {
            get { return signInFBError; }
            set { signInFBError = value; }
        }

        public UnityAction<string> OnSignInFromOffline
        {
            get { return onSignInFromOffline; }
            set { onSignInFromOffline = value; }
        }

        public void SignIn()
        {
            if (auth.CurrentUser == null)
            {
                // A player who was offline before stays offline and retries anonymous sign-in in
                // the background, rather than creating a new anonymous account first; listeners
                // are told at once, as SignInOffline tells them only on the first switch.
                if (PlayerPrefs.HasKey(OFFLINE_FLAG_KEY)) { SignInOffline(); DispatchOnSignIn(); }
                else { SignInAnon(); }
            }
            else
            {
                // Any Firebase user, anonymous or Facebook, counts as signed in, so listeners are
                // told straight away.
                DispatchOnSignIn();
            }
        }

        public void SignInAnon()
        {
            // The handler runs on the Unity main thread (its synchronization context), since it
            // calls PlayerPrefs and StartCoroutine.
            auth.SignInAnonymouslyAsync().ContinueWith(AnonAuthCompleted, TaskScheduler.FromCurrentSynchronizationContext());
        }

        public void SignInWithFacebook()
        {
            // FacebookManager receives an error callback and a completion callback that is given
            // the access token.
            FacebookManager.SignInFacebook(FBSignInError, FacebookSignInComplete);
        }

        private void FBSignInError(string error)
        {
            HCommon.Analytics.LogCustomEvent(AnalyticsEventConst.FB_CONNECT_FAILED, AnalyticsConst.VALUE_MENU, AnalyticsConst.VALUE_OPTIONS, AnalyticsConst.VALUE_FACEBOOK);
            if (signInFBError != null) { signInFBError(error); }
        }
        
        public void SignOut()
        {
            // CurrentUser falls back to the offline profile, so this branch also runs for offline
            // players, and reading it can itself switch to offline mode; OnAuthStateChanged also
            // raises onSignOut when Firebase reports no user.
            if (CurrentUser != null)
            {
                FacebookManager.SignOutFacebook();
                auth.SignOut();

                if (onSignOut != null) { onSignOut(); }
            }
        }

        /// <summary>
        /// Never returns null: the Firebase user comes first, then the offline profile, and with
        /// neither it calls SignInOffline, which sets the flag, raises OnSignIn and starts a retry.
        /// </summary>
        public IUser CurrentUser
        {
            get
            {
                if (auth.CurrentUser != null) { return new HUser(auth.CurrentUser); }
                else
                {
                    if (IsOfflineAuth()) { return GetOfflineProfile(); }
                    else
                    {
                        SignInOffline();
                        return GetOfflineProfile();
                    }
                }
            }
        }

        public bool IsFacebookAuthenticated
        {
            get
            {
                if (FirebaseAuth.DefaultInstance.CurrentUser == null)
                {
                    return false;
                }

                // Signed in through Facebook only if one of the user's providers has the Facebook
                // provider id.
                foreach (var profile in FirebaseAuth.DefaultInstance.CurrentUser.ProviderData)
                {
                    if (profile.ProviderId == FirebaseAuthConst.FB_PROVIDER_ID)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        private void Awake()
        {
            // Every method here uses auth, so Awake must run before any of them.
            auth = FirebaseAuth.DefaultInstance;
            auth.StateChanged += OnAuthStateChanged;
        }

        /// <summary>
        /// Only transitions to no user are handled here; sign-ins are reported by the completion
        /// handlers.
        /// </summary>
        private void OnAuthStateChanged(object sender, EventArgs e)
        {
            if (auth.CurrentUser == null)
            {
                if (onSignOut != null) { onSignOut(); }
            }
        }

        private void AnonAuthCompleted(Task<FirebaseUser> task)
        {
            if (HUtils.HandleTaskWarning(task, signInError, FirebaseAuthConst.FIREBASE_WARN_FAULTED, FirebaseAuthConst.FIREBASE_WARN_CANCELED))
            {
                SignInOffline();
            }
            else
            {
                // The flag is still set only when the player came from offline mode. It is deleted
                // before the merge so IsOfflineAuth is already false, while GetOfflineProfile
                // still returns the stored GUID.
                if (PlayerPrefs.HasKey(OFFLINE_FLAG_KEY))
                {
                    PlayerPrefs.DeleteKey(OFFLINE_FLAG_KEY);
                    HFramework.PlayerSave.MergeAccountsFromOffline(GetOfflineProfile().UId);
                }

                DispatchOnSignIn();
            }
        }

        /// <summary>
        /// The flag is set and OnSignIn raised only on the first switch, but each call starts
        /// another TryAuthAnon coroutine.
        /// </summary>
        public void SignInOffline()
        {
            if (!IsOfflineAuth())
            {
                PlayerPrefs.SetInt(OFFLINE_FLAG_KEY, 1);
                DispatchOnSignIn();
            }
            StartCoroutine(TryAuthAnon());
        }

        private void DispatchOnSignIn()
        {
            if (onSignIn != null) { onSignIn(); }
        }

        /// <summary>
        /// With AnonAuthCompleted this forms a loop: a flagged retry calls SignInOffline again,
        /// which schedules the next wait, until a sign-in succeeds.
        /// </summary>
        private IEnumerator TryAuthAnon()
        {
            yield return new WaitForSeconds(authRetryTimer);

            // A player signed in again meanwhile is no longer offline and keeps that user.
            if (IsOfflineAuth()) { SignInAnon(); }
        }

        private void FacebookSignInComplete(string accessToken)
        {
            Credential credential = FacebookAuthProvider.GetCredential(accessToken);

            // Linking keeps the current uid. With no Firebase user, CurrentUser yields the offline
            // profile, whose uid is kept for the merge.
            if (auth.CurrentUser != null)
            {
                auth.CurrentUser.LinkWithCredentialAsync(credential).ContinueWith(LinkFacebookAccount, TaskScheduler.FromCurrentSynchronizationContext());
            }
            else
            {
                oldUidToMerge = CurrentUser.UId;
                auth.SignInWithCredentialAsync(credential).ContinueWith(LogInFacebookAccount, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        private void LinkFacebookAccount(Task<FirebaseUser> task)
        {
            // When the Facebook account already belongs to another Firebase user, the player
            // switches to that user, rebuilding the credential from the Facebook SDK's current
            // token and merging the present uid's save into it.
            if (IsUsedAccount(task))
            {
                Credential credential = FacebookAuthProvider.GetCredential(AccessToken.CurrentAccessToken.TokenString);
                oldUidToMerge = auth.CurrentUser.UserId;
                auth.SignInWithCredentialAsync(credential).ContinueWith(LogInFacebookAccount, TaskScheduler.FromCurrentSynchronizationContext());
            }
            else
            {
                // Passes a null error callback, so only the error window appears here and
                // signInFBError is not called.
                if (!HUtils.HandleTaskWarning(task, null, FirebaseAuthConst.FACEBOOK_WARN_FAULTED, FirebaseAuthConst.FACEBOOK_WARN_CANCELED))
                {
                    LogEventOnFacebookLoginSuccess(task);
                    // True tells listeners that Facebook was linked to the same user;
                    // LogInFacebookAccount passes false after an account switch.
                    HUtils.DispatchHandler(onSignInFB, true);
                    DispatchOnSignIn();
                }
                else
                {
                    HCommon.Windows.OpenError("fbSignInError", FB_SIGNIN_ERROR, null, () => { });
                }
            }
        }

        private void LogEventOnFacebookLoginSuccess(Task<FirebaseUser> task)
        {
            var infoFromFB = task.Result.ProviderData.FirstOrDefault(x => x.ProviderId == FirebaseAuthConst.FB_PROVIDER_ID);
            // The name is split on spaces and only the first two parts are sent. "Ann Lee Smith"
            // logs "Ann" and "Lee"; a one-word name logs an empty dictionary.
            string[] nameParts = infoFromFB.DisplayName.Split(' ');
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            if (nameParts.Count() >= 2)
            {
                parameters = new Dictionary<string, object> {
                            { AnalyticsConst.PARAM_FIRST_NAME, nameParts[0] },
                            { AnalyticsConst.PARAM_LAST_NAME, nameParts[1] }
                        };
            }
            HCommon.Analytics.LogCustomEvent(AnalyticsEventConst.FB_CONNECT_SUCCESS, AnalyticsConst.VALUE_MENU, AnalyticsConst.VALUE_OPTIONS, AnalyticsConst.VALUE_FACEBOOK, parameters);
        }

        private bool IsUsedAccount(Task<FirebaseUser> task)
        {
            if (task.IsFaulted)
            {
                // Found by searching the exception text; cancelled tasks and other faults return
                // false and go on to the normal failure handling.
                if (task.Exception.ToString().Contains(FirebaseAuthConst.FB_USER_ALREADY_LINKED))
                {
                    return true;
                }
            }
            return false;
        }

        private void LogInFacebookAccount(Task<FirebaseUser> task)
        {
            if (HUtils.HandleTaskWarning(task, signInFBError, FirebaseAuthConst.FACEBOOK_WARN_FAULTED, FirebaseAuthConst.FACEBOOK_WARN_CANCELED))
            {
                HCommon.Windows.OpenError("fbSignInError", FB_SIGNIN_ERROR, null, () => { });
            }
            else
            {
                LogEventOnFacebookLoginSuccess(task);
                // A successful Facebook sign-in also ends offline mode.
                PlayerPrefs.DeleteKey(OFFLINE_FLAG_KEY);
                if (!string.IsNullOrEmpty(oldUidToMerge))
                {
                    HFramework.PlayerSave.MergeAccountsFromFB(oldUidToMerge);
                    oldUidToMerge = string.Empty;
                }

                HUtils.DispatchHandler(onSignInFB, false);
                DispatchOnSignIn();
            }
        }

        private IUser GetOfflineProfile()
        {
            // GetString returns an empty string when the key is missing, so the first call makes
            // and stores a GUID and later calls return it.
            string uid = PlayerPrefs.GetString(OFFLINE_UID);

            if (uid == string.Empty)
            {
                uid = Guid.NewGuid().ToString();
                PlayerPrefs.SetString(OFFLINE_UID, uid);
            }

            return new HUser(uid);
        }

        private bool IsOfflineAuth()
        {
            if (PlayerPrefs.HasKey(OFFLINE_FLAG_KEY))
            {
                // Any nonzero stored int reads as offline.
                return Convert.ToBoolean(PlayerPrefs.GetInt(OFFLINE_FLAG_KEY));
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// A fixed snapshot of a user: one constructor copies name, uid and photo URL from Firebase,
    /// the other builds an offline user with an empty name and no avatar.
    /// </summary>
    public class HUser : IUser
    {
        private string displayName;
        private string uId;
        private Uri avatarUrl;

        public HUser(FirebaseUser firebaseUser)
        {
            displayName = firebaseUser.DisplayName;
            uId = firebaseUser.UserId;
            avatarUrl = firebaseUser.PhotoUrl;
        }

        public HUser(string uid)
        {
            displayName = String.Empty;
            uId = uid;
            avatarUrl = null;
        }

        public string DisplayName
        {
            get { return displayName; }
        }
        public string UId
        {
            get { return uId; }
        }
        public Uri AvatarUrl
        {
            get { return avatarUrl; }
        }
    }

}
