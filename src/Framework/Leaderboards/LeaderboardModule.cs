/*
 * Entry point for leaderboard calls. Each call goes through the LeaderboardService property, which
 * on first use adds a FirebaseLeaderboard component to this GameObject and then forwards to it.
 * Fetches pass LeaderboardErrorHandler, so errors are logged rather than returned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


namespace H.Framework.Leaderboards {

    public class LeaderboardModule : MonoBehaviour, IModule {

        /// <summary>
        /// Null until InitializeModule runs, then set once and kept.
        /// </summary>
        ILeaderboardService leaderboardService;

        private ILeaderboardService LeaderboardService {
            get {
                // Creates the service on demand, so callers need not call InitializeModule first.
                InitializeModule();
                return leaderboardService;
            }
        }


        public UnityAction<long> getBestScoreHandler {
            get {
                return LeaderboardService.GetBestScoreHandler;
            }
            set {
                LeaderboardService.GetBestScoreHandler = value;
            }

        }

        /// <summary>
        /// Setting this stores the callback on the service; nothing is invoked here.
        /// </summary>
        public UnityAction<List<ScoreNode>, string> getLeaderboardHandler {
            get {
                return LeaderboardService.GetLeaderboardHandler;
            }
            set {
                LeaderboardService.GetLeaderboardHandler = value;
            }
        }

        public void InitializeModule() {
            // The null check keeps repeat calls from adding more components.
            if (leaderboardService == null) {
                leaderboardService = gameObject.AddComponent<FirebaseLeaderboard>();
            }
        }

        public void SetScore(string gameName, long score, string uid, string displayName, string avatarUrl, string mode, string leaderboard) {
            LeaderboardService.SetScore(gameName, score, uid, displayName, avatarUrl, mode, leaderboard);
        }

        public void RemoveScore(string gameName, string UId, string mode, string leaderboard) {
            LeaderboardService.RemoveScore(gameName, UId, mode, leaderboard);
        }

        public void GetBestScore(string gameName, string mode, string leaderboard, string uid) {
            LeaderboardService.GetBestScore(gameName, mode, leaderboard, uid);
        }

        public void GetLeaderboard(string gameName, string mode, string leaderboard, int entriesLimit) {
            LeaderboardService.GetLeaderboard(gameName, mode, leaderboard, entriesLimit, LeaderboardErrorHandler);
        }

        public void GetLeaderboard(string gameName, string mode, string leaderboard, long fromScore, int entriesLimit) {
            LeaderboardService.GetLeaderboard(gameName, mode, leaderboard, fromScore, entriesLimit, LeaderboardErrorHandler);
        }

        /// <summary>
        /// Only logs, so callers of this module get no error signal from fetches.
        /// </summary>
        private void LeaderboardErrorHandler(string errorMessage) {
            Debug.LogErrorFormat("Leaderboards error {0}", errorMessage);
        }
    }
}
