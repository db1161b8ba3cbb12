/*
 * Copies a player's saves from an old account uid to a new one. The profile, wallet and hub
 * tutorial settings are copied first, then the current game's save and game wallet. Each old save
 * is read locally without scheduling a fetch. Every save except the game save is written through
 * the cloud save path, and the fetch loop for the new path is restarted. The game save is written
 * only to prefs. After it is copied, its best score is posted to the default leaderboard and the
 * old uid's entry is removed.
 */
using H.Common;
using H.Framework.Config;
using H.Framework.Leaderboards;
using H.Internal;
using H.Internal.Save;
using UnityEngine;

namespace H.Framework.PlayerSave {
    public class MergeService : MonoBehaviour {

        /// <summary>
        /// Each account-level save gets a fresh prototype instance of its own type. The game saves
        /// come last and are skipped when no current game name is set.
        /// </summary>
        internal void MergeAccounts(string oldUID, string newUID) {
            string oldProfilePath = SavePathBuilder.BuildPath(oldUID);
            string newProfilePath = SavePathBuilder.BuildPath(newUID);
            MergeOldSaveWithNewSave<PlayerProfileSave>(oldProfilePath, newProfilePath,
                                                        ScriptableObject.CreateInstance<PlayerProfileSave>());
            string oldWalletPath = SavePathBuilder.BuildWalletSavePath(oldUID);
            string newWalletPath = SavePathBuilder.BuildWalletSavePath(newUID);
            MergeOldSaveWithNewSave<PlayerWalletSave>(oldWalletPath, newWalletPath,
                                                        ScriptableObject.CreateInstance<PlayerWalletSave>());

            string oldHubTutorialPath = SettingsSavePathBuilder.BuildHubTutorialSettingsPath(oldUID);
            string newHubTutorialPath = SettingsSavePathBuilder.BuildHubTutorialSettingsPath(newUID);
            MergeOldSaveWithNewSave<HubTutorialSettingsSave>(oldHubTutorialPath, newHubTutorialPath,
                                                        ScriptableObject.CreateInstance<HubTutorialSettingsSave>());

            MergeGameSaves(oldUID, newUID, HFramework.Config.CurrentGameConfig.GameName);
        }

        /// <summary>
        /// Returns null when no prototype is given. The object cached under the old path is the one
        /// written under the new path, so both paths then refer to the same object in the cache.
        /// </summary>
        private T MergeOldSaveWithNewSave<T>(string oldPath, string newPath, T prototype, bool onlyLocally = false) 
                                                where T:AbstractSaveData {
            if (prototype == null)
                return null;

            T oldSave = HFramework.PlayerSave.GetSaveLocal<T>(oldPath, prototype);
            if (onlyLocally) {
                HFramework.PlayerSave.SetSaveLocal<T>(newPath, oldSave);
                return oldSave;
            }

            // SetSave writes prefs and starts a save loop for the new path. FetchSave then
            // restarts that path's fetch loop, using the old save as prototype.
            HFramework.PlayerSave.SetSave<T>(newPath, oldSave);
            HFramework.PlayerSave.FetchSave<T>(newPath, oldSave);

            return oldSave;
        }

        /// <summary>
        /// It will merge saves correctly if we have only one game per settings file
        /// </summary>
        private void MergeGameSaves(string oldUId, string newUID, string gameName) {
            if (string.IsNullOrEmpty(gameName))
                return;

            // Stops when no config exists or when its name does not match the requested game.
            GameConfig config = HFramework.Config.GetGameConfig<GameConfig>(gameName);

            if (config == null || config.GameName != gameName)
                return;

            // Prefers the cloud save prototype and falls back to the local one.
            GameSaveData prototype = (config.CloudSave == null) ?
                                            config.LocalSave :
                                            config.CloudSave;

            if (prototype == null)
                return;

            string oldGameSavePath = SavePathBuilder.BuildPath(oldUId, config.GameName);
            string newGameSavePath = SavePathBuilder.BuildPath(newUID, config.GameName);
            // onlyLocally is true, so the game save is written only to prefs, with no cloud write
            // or fetch.
            GameSaveData mergedSave = MergeOldSaveWithNewSave<GameSaveData>(oldGameSavePath, newGameSavePath, prototype, true);

            SwapLeaderboards(config.GameName, mergedSave, oldUId);

            string oldGameWalletPath = SavePathBuilder.BuildWalletSavePath(oldUId, config.GameName);
            string newGameWalletPath = SavePathBuilder.BuildWalletSavePath(newUID, config.GameName);
            // The game wallet, unlike the game save, goes through the cloud save path.
            MergeOldSaveWithNewSave<PlayerGameWalletSave>(oldGameWalletPath, newGameWalletPath,
                                                        ScriptableObject.CreateInstance(typeof(PlayerGameWalletSave)) as PlayerGameWalletSave);
        }

        /// <summary>
        /// Posts the merged save's best score without naming a uid, then deletes the old uid's
        /// entry from the same mode and leaderboard. No score is removed when oldUID is empty.
        /// </summary>
        private void SwapLeaderboards(string gameName, GameSaveData saveData, string oldUID) {
            if (string.IsNullOrEmpty(gameName))
                return;
            
            HFramework.Leaderboards.SetScore(gameName, saveData.GetBestScore(), LeaderboardConsts.DEFAULT_MODE, LeaderboardConsts.DEFAULT_LEADERBOARD);
            if (!string.IsNullOrEmpty(oldUID))
                HFramework.Leaderboards.RemoveScore(gameName, oldUID, LeaderboardConsts.DEFAULT_MODE, LeaderboardConsts.DEFAULT_LEADERBOARD);
        }
    }
}
