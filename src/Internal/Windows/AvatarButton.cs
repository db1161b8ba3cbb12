/*
 * One selectable avatar in a list. Prepare loads the sprite for its url into the AvatarView and
 * shows the frame if that sprite is the current avatar. The OnChangeCurrentAvatar subscription
 * keeps the frame in sync as the avatar changes. Clicking sets this url as the current avatar and
 * then refreshes leaderboard info.
 */
using H.Common;
using H.Internal.Avatars;
using UnityEngine;
using UnityEngine.UI;

namespace H.Internal.Windows
{
    [RequireComponent(typeof(AvatarView), typeof(Button))]
    public class AvatarButton : MonoBehaviour
    {
        string url;
        [SerializeField]
        GameObject buttonFrame;

        void Awake() {
            // Every instance is subscribed from Awake until OnDestroy, so all buttons in the list
            // re-check their frame on each change.
            HInternal.Avatars.OnChangeCurrentAvatar += RefreshSelect;
        }

        public void Prepare(string url, Sprite currentAvatarSprite) {
            this.url = url;
            bool isBuiltIn = false;
            // GetSprite fills isBuiltIn, and the value is then passed to the view.
            Sprite avatarSprite = HInternal.Avatars.GetSprite(url, out isBuiltIn, false);
            AvatarView avatarView = GetComponent<AvatarView>();
            avatarView.SetSprite(avatarSprite, isBuiltIn);
            RefreshSelect(currentAvatarSprite, isBuiltIn);
        }

        public void RefreshSelect(Sprite currentAvatarSprite, bool isBuiltIn) {
            AvatarView avatarView = GetComponent<AvatarView>();
            // The frame shows only when the view's sprite is the same Unity object as the current
            // sprite; isBuiltIn plays no part in this check.
            buttonFrame.SetActive(avatarView.GetSprite() == currentAvatarSprite);
        }

        public void SetCurrentAvatar() {
            HInternal.Avatars.SetCurrentAvatar(url, false);
            HCommon.Leaderboards.UpdateLeaderboardInfo();
        }

        public void DisableButton() {
            Button button = GetComponent<Button>();
            button.interactable = false;
        }

        public void EnableButton() {
            Button button = GetComponent<Button>();
            button.interactable = true;
        }

        void OnDestroy() {
            HInternal.Avatars.OnChangeCurrentAvatar -= RefreshSelect;
        }
    }
}
