/*
 * Handles the OnLogInFBCompleted event with two handlers. The first grants the configured
 * soft-currency bonus when the event's flag is true; the second marks the player profile as signed
 * in and saves it. Both are removed in OnDestroy unless the app is quitting.
 */
using H.Common;
using H.Framework.Config;
using H.Framework.PlayerSave;
using H.Framework.Utils;
using UnityEngine;

namespace H.Internal.Listeners
{
    public class FacebookLoginListener : Singleton<FacebookLoginListener>
    {
        bool isQuitting;

        void Awake()
        {
            HCommon.Social.OnLogInFBCompleted += ClaimReward;
            // A multicast delegate calls its handlers in subscription order, so the reward is
            // tried before the profile is saved. Both handlers receive the same bool, and
            // SetSignIn ignores it.
            HCommon.Social.OnLogInFBCompleted += SetSignIn;
        }

        void ClaimReward(bool shouldClaimReward)
        {
            if (!shouldClaimReward) {
                return;
            }

            GameEconomyConfig config = HCommon.Config.GetGameConfig().EconomyConfig;
            // A bonus of zero or less grants nothing.
            if (config.FacebookLoginCurrencyBonus > 0)
            {
                HCommon.Shop.TryAddSoftCurrency(config.FacebookLoginCurrencyBonus);
            }
        }

        void SetSignIn(bool isFirstTimeLogin)
        {
            PlayerProfileSave save = HCommon.Save.GetProfile();
            save.IsSignedIn = true;
            HCommon.Save.SaveProfile(save, false);
        }

        void OnApplicationQuit()
        {
            isQuitting = true;
        }

        void OnDestroy()
        {
            if (!isQuitting) {
                HCommon.Social.OnLogInFBCompleted -= ClaimReward;
                HCommon.Social.OnLogInFBCompleted -= SetSignIn;
            }
        }
    }
}
