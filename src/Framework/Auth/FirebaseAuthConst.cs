/*
 * Message formats and fixed strings for Firebase and Facebook auth; each {0} placeholder takes the
 * message given to string.Format. The fields are static but not readonly, so any code can reassign
 * them at runtime.
 */
namespace H.Framework.Auth
{
    public static class FirebaseAuthConst
    {
        /// <summary>
        /// The WARN and ERR formats differ only in their prefix text.
        /// </summary>
        public static string FIREBASE_WARN_FAULTED = "Firebase Warning: Firebase Auth faulted. Warning message: {0}";
        public static string FIREBASE_WARN_CANCELED = "Firebase Warning: Firebase Auth canceled. Warning message: {0}";
        public static string FIREBASE_ERR_FAULTED = "Firebase Error: Firebase Auth faulted. Error message: {0}";
        public static string FIREBASE_ERR_CANCELED = "Firebase Error: Firebase Auth canceled. Error message: {0}";

        public static string FACEBOOK_WARN_FAULTED = "Firebase Warning: FACEBOOK Auth faulted. Warning message: {0}";
        public static string FACEBOOK_WARN_CANCELED = "Firebase Warning: FACEBOOK Auth canceled. Warning message: {0}";

        public static string FB_USER_ALREADY_LINKED = "This credential is already associated with a different user account";
        public static string FB_PROVIDER_ID = "facebook.com";
    }
}
