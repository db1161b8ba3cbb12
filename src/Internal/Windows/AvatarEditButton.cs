/*
 * A button handler that opens the avatars window through HInternal.Windows.
 */
using UnityEngine;

namespace H.Internal.Windows
{
    public class AvatarEditButton : MonoBehaviour
    {
        public void OpenAvatarsWindow() {
            HInternal.Windows.OpenAvatars();
        }
    }
}
