/*
 * Sends the locally saved best score for the current game to the leaderboards only when it is
 * above zero, so a save with no recorded score of 0 submits nothing.
 */
using H.Framework;
using H.Framework.PlayerSave;
using UnityEngine;
using UnityEngine.Events;

namespace H.Common
{
    /// <summary>
    /// Attach this to GameObject in order to use Common-Leaderboard API
    /// </summary>
    public class LeaderboardsController : MonoBehaviour, ILeaderboardsController
    {
        public void UpdateLeaderboardInfo(PlayerProfileSave playerInfo)
        {
            var gameConfig = HFramework.Config.CurrentGameConfig;
            GameSaveData save = HCommon.Save.GetLocalGameSave<GameSaveData>();
            if (save.GetBestScore() > 0)
            {
                HCommon.Leaderboards.SetScore(save.GetBestScore(), gameConfig.GameName);
            }
        }
    }
}
