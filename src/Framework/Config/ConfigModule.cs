using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace H.Framework.Config
{
	/// <summary>
	/// Class responsible for handling configs in module.
	/// </summary>
	public class ConfigModule : MonoBehaviour, IModule
    {
        /// <summary>
        /// Default is 1200 seconds, that is 20 minutes between remote refreshes of one config.
        /// </summary>
        [SerializeField] private float refreshRemoteDelay = 20f * 60;
        [Space]
        [SerializeField] private List<AbstractConfig> configs = new List<AbstractConfig>();
        
        private Dictionary<Type, List<AbstractConfig>> configMap;
        private GameConfig currentGameConfig;
        private IRemoteConfigService remoteConfigService;

        public UnityAction<string> OnCurrentGameConfigChanged;

        public GameConfig CurrentGameConfig
        {
            get
            {
                // Every read raises OnReturn, which may start a remote refresh.
                TryDispatchOnReturn(currentGameConfig);
                return currentGameConfig;
            }

            private set
            {
                currentGameConfig = value;
                // Clearing the config (InitializeModule does) tells no listener.
                if (OnCurrentGameConfigChanged != null && currentGameConfig != null) { OnCurrentGameConfigChanged(currentGameConfig.GameName); }
            }
        }

        public List<AbstractConfig> Configs { get { return configs; } }

        /// <summary>
        /// Initializes the module.
        /// </summary>
        private void Awake()
        {
            InitializeModule();
        }

        /// <summary>
        /// Initializes the module.
        /// </summary>
        public void InitializeModule()
        {
            remoteConfigService = GetComponent<FirebaseRemoteConfigService>();
            if (remoteConfigService == null)
            {
                remoteConfigService = gameObject.AddComponent<FirebaseRemoteConfigService>();
            }
            // Must run before the loop below, which applies remote values through this service.
            remoteConfigService.Initialize(refreshRemoteDelay);

            configMap = new Dictionary<Type, List<AbstractConfig>>();
            CurrentGameConfig = null;

            foreach (var config in Configs)
            {
                Type type = config.GetType();

                if (config.IsRemote)
                {
                    // Remote configs get remote values applied once at startup; later reads
                    // refresh only when the delay has passed.
                    remoteConfigService.ApplyRemoteConfig(config);
                    config.OnReturn -= TryRefreshRemote;
                    config.OnReturn += TryRefreshRemote;
                }

                if (!configMap.ContainsKey(type)) configMap[type] = new List<AbstractConfig>();

                configMap[type].Add(config);
            }

            // First throws when no config is exactly of type GameConfig; subclasses do not match.
            currentGameConfig = (GameConfig)configs.First(x => x.GetType() == typeof(GameConfig));
        }

        /// <summary>
        /// Returns the config from specific type Typ. Use only with one config of specific type Typ.
        /// </summary>
        /// <typeparam name="T">Type extends AbstractConfig</typeparam>
        /// <returns></returns>
        public T GetConfig<T>() where T : AbstractConfig
        {
            Type type = typeof(T);
            // Keys are exact runtime types, so asking for a base type does not find its
            // subclasses.
            if(!configMap.ContainsKey(type) )
            {
                Debug.LogErrorFormat("Config of type: {0} not found.", type.Name);
                return null;
            }

            // With several configs of one type, this returns the first in list order.
            var config = configMap[type][0] as T;

            TryDispatchOnReturn(config);

            return config;
        }

        /// <summary>
        /// Returns the config from specific type Typ. Use with multiple configs of specific type Typ
        /// </summary>
        /// <typeparam name="T">Type extends AbstractConfig</typeparam>
        /// <param name="configID">Config ID used for easier searching of configs</param>
        /// <returns></returns>
        public T GetConfig<T>(string configID) where T : AbstractConfig
        {
            Type type = typeof(T);

            if (!configMap.ContainsKey(type))
            {
                Debug.LogErrorFormat("Config of type: {0} not found.", type.Name);
                return null;
            }

            // When the id is missing, null is logged and returned.
            var config = configMap[type].Find(x => x.ConfigID == configID) as T;

            if (config == null)
            {
                Debug.LogErrorFormat("Config with configID: {0} not found.", configID);
            }

            TryDispatchOnReturn(config);

            return config;
        }

        /// <summary>
        /// Returning a game config with specified gameName
        /// </summary>
        /// <typeparam name="T">Type extends GameConfig</typeparam>
        /// <param name="gameName">Name of the game</param>
        /// <returns></returns>
        public T GetGameConfig<T>(string gameName) where T : GameConfig
        {
            Type type = typeof(T);

            if (!configMap.ContainsKey(type))
            {
                return null;
            }

            // A duplicate game name resolves to the first matching config.
            T config = configMap[type].Find(x => x is GameConfig && (x as GameConfig).GameName == gameName) as T;

            if (config == null)
            {
                Debug.LogErrorFormat("GameConfig with gameName: {0} not found.", gameName);
            }

            TryDispatchOnReturn(config);

            return config;
        }

        /// <summary>
        /// Set current game via gameName string
        /// </summary>
        /// <param name="gameName">Name of the game.</param>
        public void SetCurrentGame(string gameName)
        {
            // An unknown name keeps the current game; GetGameConfig logs it.
            GameConfig config = GetGameConfig<GameConfig>(gameName);
            if (config != null) { CurrentGameConfig = config; }
        }

        /// <summary>
        /// Sets the current game via GameConfig
        /// </summary>
        /// <param name="config">GameConfig to set.</param>
        public void SetCurrentGameConfig(GameConfig config)
        {
            CurrentGameConfig = config;
        }

        private void OnDestroy()
        {
            // The config assets outlive the module, so their refresh handlers go with it.
            foreach (var config in Configs) { config.OnReturn -= TryRefreshRemote; }
        }

        private void TryDispatchOnReturn(AbstractConfig config)
        {
            if (config != null) { config.TryDispatchOnReturn(); }
        }

        private void TryRefreshRemote(AbstractConfig config)
        {
            if (ShouldRefreshRemote(config))
            {
                remoteConfigService.ApplyRemoteConfig(config);
            }
        }

        private bool ShouldRefreshRemote(AbstractConfig config)
        {
            // Example: with the 1200-second default, a config last refreshed at 100 s refreshes
            // again only after 1300 s of real time.
            return config.IsRemote && (Time.realtimeSinceStartup - config.remoteRefreshTimestamp) > refreshRemoteDelay;
        }
    }
}
