/*
 * Leaderboards controller whose query, score and info methods all do nothing.
 */
using H.Framework.Leaderboards;
using H.Framework.PlayerSave;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace H.Common
{
    public class MockLeaderboardsController : MonoBehaviour, ILeaderboardsController
    {
        /// <summary>
        /// The getter returns null and the setter discards its value. So += on this property
        /// combines null with the handler and then throws the result away: handlers never register,
        /// and nothing is ever called.
        /// </summary>
        public UnityAction<List<ScoreNode>> OnLeaderboardFetched { get { return null; } set { } }
        public UnityAction<long> OnBestScoreFetched { get { return null; } set { } }
        public void GetBestScore(string gameName, string mode, string leaderboard, string uid)
        {
        }

        public void GetLeaderboard(string game, string mode, string leaderboard, int items)
        {
        }

        public void GetLeaderboard(string game, string mode, string leaderboard, long fromScore, int items)
        {
        }

        public void SetScore(string game, string leaderboard, string mode, long score)
        {
        }

        public void UpdateLeaderboardInfo(PlayerProfileSave playerInfo)
        {
        }
    }
}
