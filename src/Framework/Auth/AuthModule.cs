/*
 * Public entry point for sign-in, forwarding every call to a FirebaseAuthService component that it
 * adds to its own GameObject on first use. The handler fields are copied onto the service's events
 * only at that moment. Handlers must therefore be assigned before the first call or property read,
 * because later assignments to these fields do not reach the service. The single onSignInError
 * handler receives both Facebook and anonymous sign-in errors.
 */
using UnityEngine;
using UnityEngine.Events;

namespace H.Framework.Auth
{
    public class AuthModule : MonoBehaviour, IModule
    {
        private IAuthService authService;

        private IAuthService AuthService
        {
            get { InitializeModule(); return authService; }
        }

        public UnityAction onSignIn;
        public UnityAction<bool> onFBSignIn;
        public UnityAction<string> onFBMerge;
        public UnityAction onSignOut;
        public UnityAction<string> onSignInError;
        public UnityAction<string> onSignInFromOffline;


        public void InitializeModule()
        {
            if (authService == null)
            {
                authService = gameObject.AddComponent<FirebaseAuthService>();
                // A handler that is still null at this point is simply not subscribed.
                authService.OnSignIn += onSignIn;
                authService.OnSignInFB += onFBSignIn;
                authService.OnFBMerge += onFBMerge;
                authService.OnSignOut += onSignOut;
                authService.OnSignInFBError += onSignInError;
                authService.OnSignInAnonError += onSignInError;
                authService.OnSignInFromOffline += onSignInFromOffline;
            }
        }

        public void SignIn()
        {
            AuthService.SignIn();
        }

        public void SignInAnon()
        {
            AuthService.SignInAnon();
        }

        public void SignInFacebook()
        {
            AuthService.SignInWithFacebook();
        }

        public void SignOut()
        {
            AuthService.SignOut();
        }

        public IUser CurrentUser => AuthService.CurrentUser;
        public bool IsFBAuthenticated => AuthService.IsFacebookAuthenticated;
        public bool IsOffline => AuthService.IsOffline;
    }
}
