/*
 * Thin wrapper over HFramework.Config that selects the current game config and reads it back. Each
 * SetupCurrentGameConfig reports success by checking the selected config afterwards: the string
 * overload compares game names, and the GameConfig overload compares the configs with ==.
 */
using UnityEngine;
using H.Framework;
using H.Framework.Config;

namespace H.Common
{
    public class ConfigController:MonoBehaviour, IConfigController
    {
        public bool SetupCurrentGameConfig(string gameName)
        {
            HFramework.Config.SetCurrentGame(gameName);
            return HFramework.Config.CurrentGameConfig.GameName==gameName;
        }
    
        public bool SetupCurrentGameConfig(GameConfig config)
        {
            HFramework.Config.SetCurrentGame(config);
            return HFramework.Config.CurrentGameConfig == config;
        }

        public T GetGameCloudSave<T>() where T:GameSaveData
        {
            // A wrong T throws InvalidCastException.
            return (T)HFramework.Config.CurrentGameConfig.CloudSave;
        }
    
        public GameConfig GetGameConfig()
        {
            return HFramework.Config.CurrentGameConfig;
        }

        public AnalyticsConfig GetAnalyticsConfig()
        {
            return HFramework.Config.GetConfig<AnalyticsConfig>();
        }
    }
}
