/*
 * Social controller that performs nothing. Fetches and log-in or log-out calls do nothing, profile
 * changes and the avatar lookup return null, and IsFBLoggedIn reports false.
 */
using H.Framework.PlayerSave;
using UnityEngine;
using UnityEngine.Events;

namespace H.Common
{
    public class MockSocialController : MonoBehaviour, ISocialController
    {
        public UnityAction<bool> OnLogInFBCompleted { get; set; }
        public UnityAction<string> OnFBNameFetched { get; set; }
        public UnityAction<Texture2D> OnFBPictureFetched { get; set; }
        /// <summary>
        /// An explicit interface implementation typed with string, separate from the public
        /// Texture2D property of the same name. Code holding an ISocialController uses this one,
        /// and code holding the class uses the other.
        /// </summary>
        UnityAction<string> ISocialController.OnFBPictureFetched { get; set; }
        public UnityAction OnSignOut { get; set; }

        public PlayerProfileSave ChangeAvatar(string url, PlayerProfileSave profile)
        {
            return null;
        }

        public PlayerProfileSave ChangeNickname(string newNickname, PlayerProfileSave profile)
        {
            return null;
        }

        public void FetchProfileName()
        {
        }

        public void FetchProfilePicture()
        {
        }

        public Texture2D GetPlayerAvatar(PlayerProfileSave profile)
        {
            return null;
        }

        public bool IsFBLoggedIn()
        {
            return false;
        }

        public void LogInFacebook()
        {
        }

        public void LogOutFacebook()
        {
        }
    }
}
