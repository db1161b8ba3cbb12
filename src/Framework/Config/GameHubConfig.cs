using System.Collections.Generic;
using UnityEngine;

namespace H.Framework.Config
{
	/// <summary>
	/// Game hub configuration.
	/// </summary>
	[CreateAssetMenu(fileName = "GameHubConfig.asset", menuName = "Dorrania/Config/GameHubConfig")]
	public class GameHubConfig : AbstractConfig {

        /// <summary>
        /// Name of the scene with HUB.
        /// </summary>
        [SerializeField]
        private string hubSceneName;

        /// <summary>
        /// list of all games in the hub.
        /// </summary>
        [SerializeField]
        private List<GameInfo> gamesInfo;

        /// <summary>
        /// Minutes count after which user is reminded to login to Facebook.
        /// </summary>
        [SerializeField]
        private int minutesToShowSignInReminder;

        /// <summary>
        /// Minutes counts after which user is rewarded for login to Facebook.
        /// </summary>
        [SerializeField]
        private List<int> minutesToShowFacebookLoginReminder;

        /// <summary>
        /// Entry list for the hub; each entry resolves its config by game name.
        /// </summary>
        public List<GameInfo> GamesInfo { get { return gamesInfo; } }

        public string HubSceneName { get { return hubSceneName; } }

        /// <summary>
        /// Minutes before the player is reminded to sign in.
        /// </summary>
        public int MinutesToShowSignInReminder { get { return minutesToShowSignInReminder; } }

        /// <summary>
        /// Several minute marks for showing the Facebook login reminder.
        /// </summary>
        public List<int> MinutesToShowFacebookLoginReminder { get { return minutesToShowFacebookLoginReminder; } }

        [System.Serializable]
        public class GameInfo
        {
            public bool isUnlocked;
            public string bundleIdentifier;
            public string gameName;
            public bool isGameTile;

            /// <summary>
            /// Property returning associated game config.
            /// </summary>
            public GameConfig GameConfig { get { return HFramework.Config.GetGameConfig<GameConfig>(gameName); } }
        }
    }
}
