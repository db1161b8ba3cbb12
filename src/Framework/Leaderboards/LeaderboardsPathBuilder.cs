/*
 * Builds the database path "leaderboards/game/mode/board", filling an empty mode or board with its
 * default.
 */
using System;

namespace H.Framework.Leaderboards {

    public static class LeaderboardsPathBuilder {

        private const string LB_ROOT_PATH_FORMAT = "{0}/{1}/{2}/{3}";
        private const string CommonPath = "leaderboards";

        public static string BuildPath(string gameName, string gameMode, string leaderboard) {
            // Only an empty string is replaced; null passes through and formats as an empty
            // segment.
            if(gameMode == string.Empty){
                gameMode = LeaderboardConsts.DEFAULT_MODE;
            }

            if(leaderboard == string.Empty){
                leaderboard = LeaderboardConsts.DEFAULT_LEADERBOARD;
            }
            return String.Format(LB_ROOT_PATH_FORMAT, CommonPath, gameName, gameMode, leaderboard);
        }

    }
}
