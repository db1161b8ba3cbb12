/*
 * Loads player saves through HFramework.PlayerSave, passing a default for each one: a new profile,
 * the game config's wallet, or a new player wallet. It then hands the wallets to
 * HFramework.Economy. A profile that is neither signed in nor named gets a random avatar and
 * nickname and is stored again.
 */
using H.Framework;
using H.Framework.Config;
using H.Framework.PlayerSave;
using H.Internal;
using UnityEngine;

namespace H.Common
{
    public class SaveController : MonoBehaviour, ISaveController
    {
        public PlayerProfileSave GetPlayerProfile(string savePath)
        {
            PlayerProfileSave defaultProfile = ScriptableObject.CreateInstance<PlayerProfileSave>();
            // The fresh instance is the fallback given to GetSave. Defaults are filled after
            // loading, so they apply whether the profile came from a save or from the fallback.
            PlayerProfileSave profile = HFramework.PlayerSave.GetSave<PlayerProfileSave>(savePath, defaultProfile);  
            FillDefaultProfileValues(profile);
            return profile;
        }

        public void SetupGameWallet(string walletPath)
        {
            PlayerGameWalletSave defaultWallet = HCommon.Config.GetGameConfig().EconomyConfig.GameWalletSave;
            PlayerGameWalletSave gameWallet = HFramework.PlayerSave.GetSave<PlayerGameWalletSave>(walletPath, defaultWallet);
            HFramework.Economy.SetupCurrentGameWallet(gameWallet);
        }

        public void SetupPlayerWallet(string walletPath)
        {
            PlayerWalletSave defaultWallet = ScriptableObject.CreateInstance<PlayerWalletSave>();
            PlayerWalletSave playerWallet = HFramework.PlayerSave.GetSave<PlayerWalletSave>(walletPath, defaultWallet);
            HFramework.Economy.SetupPlayerWallet(playerWallet);
        }

        public void ClearCachedSaves()
        {
            // The saves are fetched again right after sign-in, once the cleared caches reload
            // them.
            HCommon.Save.GetProfile();
            HCommon.Save.GetPlayerWallet();
            HCommon.Save.SetupGameWallet();
        }

        private void FillDefaultProfileValues(PlayerProfileSave playerProfile)
        {
            if(!playerProfile.IsSignedIn && string.IsNullOrEmpty(playerProfile.displayName))
            {
                // Random.Range with ints excludes the upper bound, so with 8 avatars the avatar
                // URL becomes one of "0" to "7".
                playerProfile.ChangeAvatarUrl(Random.Range(0, HInternal.Avatars.GetAvatarsCount()).ToString("0"));
                playerProfile.ChangeName(HInternal.Config.GetRandomNickname());
                // The filled profile is written under a path built from the current user's ID,
                // with null as the second argument.
                HFramework.PlayerSave.SetSave<PlayerProfileSave>(SavePathBuilder.BuildPath(HFramework.Auth.CurrentUser.UId, null), playerProfile);
            }
        }
    }
}
