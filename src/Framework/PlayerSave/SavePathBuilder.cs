/*
 * Builds the keys used for both prefs and the database. All keys sit under "playerSaves/{uid}/",
 * with profile, wallet and statistics keys per account and a "games/{gameName}/" subtree for each
 * game. For example, BuildPath("u1", "g") gives "playerSaves/u1/games/g/save".
 */
namespace H.Framework.PlayerSave {
    public static class SavePathBuilder {
            /// <summary>
            /// A null or empty gameName gives the profile path, such as
            /// "playerSaves/u1/playerProfile". The uid is not checked; string.Format turns a null
            /// uid into nothing, which gives "playerSaves//playerProfile".
            /// </summary>
            public static string BuildPath(string uid, string gameName = null) {
                if (!string.IsNullOrEmpty(gameName))
                    return BuildGamePath(uid, gameName);

                return BuildProfilePath(uid);
            }

            public static string BuildWalletSavePath(string uid) {
                return string.Format("playerSaves/{0}/wallet", uid);
            }

            public static string BuildWalletSavePath(string uid, string gameName) {
                return string.Format("playerSaves/{0}/games/{1}/wallet", uid, gameName);
            }

            public static string BuildStatisticsGamePath(string uid, string gameName) {
                return string.Format("playerSaves/{0}/games/{1}/statistics", uid, gameName);
            }

            public static string BuildStatisticsProfilePath(string uid) {
                return string.Format("playerSaves/{0}/statistics", uid);
            }

            private static string BuildProfilePath(string uid) {
                return string.Format("playerSaves/{0}/playerProfile", uid);
            }

            private static string BuildGamePath(string uid, string gameName) {
                return string.Format("playerSaves/{0}/games/{1}/save", uid, gameName);
            }


            private static bool IsLocal(string uid) {
                return uid == null || uid == string.Empty;
            }
        }
    
}
