using H.Common;
using H.Framework.PlayerSave;
using H.Framework.Utils;
using UnityEngine;

namespace H.Framework.Config
{
	/// <summary>
	/// Game configuration.
	/// </summary>
	[CreateAssetMenu(fileName = "GameConfig.asset", menuName = "Dorrania/Config/GameConfig")]
	public class GameConfig : AbstractConfig {

        /// <summary>
        /// Name of the game. Must be unique Used as a name of scene,
        /// directory for saves and in database for paths.
        /// </summary>
        [Space]
        [SerializeField] private string gameName = "[Game Name]";

        /// <summary>
        /// Name of initially loaded scene.
        /// </summary>
        [Space]
        [SerializeField] private string startupSceneName = string.Empty;

        /// <summary>
        /// Icon of the game.
        /// </summary>
        [SerializeField] private Sprite normalIcon;
        /// <summary>
        /// Promo icon of the game.
        /// </summary>
        [SerializeField] private Sprite promoIcon;

        /// <summary>
        /// Continue icon of the game.
        /// </summary>
        [SerializeField] private Sprite continueIcon;

        /// <summary>
        /// Color of the top bar.
        /// </summary>
        [SerializeField] private SerializableColor topBarColor;

        /// <summary>
        /// Dominant color of the game.
        /// </summary>
        [SerializeField] private SerializableColor baseColor;

        /// <summary>
        /// Accent color of the game.
        /// </summary>
        [SerializeField] private SerializableColor secondColor;

        /// <summary>
        /// Game tile color on play screen.
        /// </summary>
        [SerializeField] private SerializableColor continueBackgroundColor;

        /// <summary>
        /// Result screen color.
        /// </summary>
        [SerializeField] private SerializableColor resultScreenColor;

        /// <summary>
        /// Initial data of game save.
        /// </summary>
        [SerializeField] private GameSaveData localSave;
        
        /// <summary>
        /// Initial data of game save for user with cloud save.
        /// </summary>
        [SerializeField] private GameSaveData cloudSave;

        /// <summary>
        /// Game hub and current game economy.
        /// </summary>
        [Space]
        [SerializeField] private GameEconomyConfig economyConfig;

        /// <summary>
        /// Custom lists with vanity and appearance items.
        /// </summary>
        [SerializeField] private AbstractConfig customConfig;

        /// <summary>
        /// Names the scene loaded first when the game starts.
        /// </summary>
        public string StartupSceneName { get { return startupSceneName; } }
        /// <summary>
        /// Must be unique; it is used for the scene name, the save directory and database paths,
        /// and GetGameConfig looks configs up by it.
        /// </summary>
        public string GameName { get { return gameName; } }

        public Sprite NormalIcon { get { return normalIcon; } }
        public Sprite PromoIcon { get { return promoIcon; } }
        public Sprite ContinueIcon { get { return continueIcon; } }

        /// <summary>
        /// SerializableColor is converted to Color implicitly on every read.
        /// </summary>
        public Color TopBarColor { get { return topBarColor; } }
        public Color BaseColor { get { return baseColor; } }
        public Color SecondColor { get { return secondColor; } }
        public Color ResultScreenColor { get { return resultScreenColor; } }
        public Color ContinueBackgroundColor { get { return continueBackgroundColor; } }

        /// <summary>
        /// Initial save data for players without cloud save; CloudSave below is for those with it.
        /// </summary>
        public GameSaveData LocalSave { get { return localSave; } }
        public GameSaveData CloudSave { get { return cloudSave; } }

        public GameEconomyConfig EconomyConfig
        {
            get
            {
                // Nested configs do not pass through ConfigModule, so OnReturn is raised here to
                // keep their remote refresh working.
                if (economyConfig != null) economyConfig.TryDispatchOnReturn();
                return economyConfig;
            }
        }

        public AbstractConfig CustomConfig
        {
            get
            {
                // Same as the economy config: reading it raises OnReturn so a remote refresh can
                // happen.
                if(customConfig != null) customConfig.TryDispatchOnReturn();
                return customConfig;
            }
        }
    }
}
