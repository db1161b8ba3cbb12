/*
 * Passes a click on to the common screenshot-sharing call.
 */
using UnityEngine;

namespace H.Internal.Windows
{
    public class ShareButton : MonoBehaviour
    {
        public void Share()
        {
            H.Common.HCommon.Share.ShareScreenshot();
        }
    }
}
