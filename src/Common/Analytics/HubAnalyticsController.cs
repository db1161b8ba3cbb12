/*
 * Supplies the hub's analytics data. On each event it adds the profile's session count. For every
 * game-tile entry in the hub config that has a save, it also adds that game's best score, rank and
 * games-played count, keyed by the lowercased game name. On app start it sends a launch event that
 * includes the profile's avatar and display name when a profile exists. AddParameters and
 * OnAppStart override hooks of BaseAnalyticsController; the init and destroy overrides only call
 * the base.
 */
using H.Framework;
using H.Framework.Config;
using H.Framework.PlayerSave;
using H.Internal;
using System.Collections.Generic;
using UnityEngine;

namespace H.Common.Analytics
{
    public class HubAnalyticsController : BaseAnalyticsController
    {
        private void Awake()
        {
            CheckForOtherInstances<HubAnalyticsController>();
        }

        protected override void InitAnalytics()
        {
            base.InitAnalytics();
        }

        protected override void DestroyAnalytics()
        {
            base.DestroyAnalytics();
        }

        /// <summary>
        /// Adds hub specific parameters to event params
        /// </summary>
        /// <param name="customParams"></param>
        protected override void AddParameters(ref Dictionary<string, object> customParams)
        {
            StatisticsSaveData statisticSave = HInternal.Save.GetProfileStatisticsSave();
            // The session count is added only when the statistics save is found; otherwise a
            // warning is logged and the event goes out without that parameter.
            if (statisticSave != null)
            {
                customParams.Add(AnalyticsConst.PARAM_SESSIONS, statisticSave.Sessions);
            }
            else
            {
                Debug.LogWarning("WARNING!! Missing Profile Statistics Save. Fix immedeatelly");
            }

            GameHubConfig hubConfig = HInternal.Config.GetHubConfig();
            foreach (GameHubConfig.GameInfo gameInfo in hubConfig.GamesInfo)
            {
                // Entries that are not game tiles are skipped; the games listed after them are
                // still reported.
                if (!gameInfo.isGameTile)
                {
                    continue;
                }

                GameSaveData gameSave = HInternal.Save.GetSave<GameSaveData>(gameInfo.gameName, gameInfo.GameConfig.CloudSave);

                if (gameSave == null)
                {
                    // A game without a save is skipped likewise.
                    continue;
                }

                // Each key is the constant formatted with the lowercased game name, so names that
                // differ only in case, such as "Alpha" and "alpha", map to the same key, and
                // Dictionary.Add throws ArgumentException when a key is already present. Best
                // score and games played are stored as long and cast to int here.
                customParams.Add(string.Format(AnalyticsConst.PARAM_BEST_SCORE_GAME, gameInfo.gameName.ToLower()), (int) gameSave.GetBestScore());
                customParams.Add(string.Format(AnalyticsConst.PARAM_RANK_GAME, gameInfo.gameName.ToLower()), gameSave.GetRank());
                customParams.Add(string.Format(AnalyticsConst.PARAM_GAMES_PLAYED, gameInfo.gameName.ToLower()), (int) gameSave.GetGamesPlayed());
            }
        }

        protected override void OnAppStart()
        {
            base.OnAppStart();

            StatisticsSaveData statisticSave = HInternal.Save.GetProfileStatisticsSave();

            // The launch event always carries the fixed first and value parameters; profile fields
            // are appended only when a profile is returned.
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add(AnalyticsConst.PARAM_FIRST, AnalyticsConst.VALUE_LAUNCH);
            eventParams.Add(AnalyticsConst.PARAM_VALUE, 1);

            PlayerProfileSave profile = HCommon.Save.GetProfile();
            if (profile != null)
            {
                eventParams.Add(AnalyticsConst.PARAM_AVATAR_ID, profile.avatarUrl);
                eventParams.Add(AnalyticsConst.PARAM_NICKNAME, profile.displayName);
            }

            statisticSave.SaveLocally();

            LogCustomEvent(AnalyticsEventConst.LAUNCH_OPENED, eventParams);
        }
    }
}
