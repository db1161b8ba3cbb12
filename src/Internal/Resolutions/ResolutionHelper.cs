/*
 * Treats a screen with a width-to-height ratio below 0.528 as under the minimum and scales X and Y
 * by 0.9 on such screens; other screens get identity.
 */
using H.Common;
using UnityEngine;

namespace H.Internal.Resolutions
{
    public static class ResolutionHelper
    {
        const float MIN_NORMAL_RATIO = 0.528f;
        const float MINIMIZED_SCALE_FACTOR = .9f;

        public static bool IsUnderMinimalResolution() {
            // For example, 1080x2400 gives 0.45, which is under the minimum, while 1080x1920 gives
            // 0.5625.
            float currentRatio = (float)Screen.width / Screen.height;
            return currentRatio < MIN_NORMAL_RATIO;
        }

        public static Vector3 GetCurrentIdentityScalingVector() {
            if (IsUnderMinimalResolution()) {
                return new Vector3(MINIMIZED_SCALE_FACTOR, MINIMIZED_SCALE_FACTOR, 1f);
            }

            return Vector3.one;
        }
    }
}
