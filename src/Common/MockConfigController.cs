/*
 * Config controller that supplies nothing: both getters return null and both
 * SetupCurrentGameConfig overloads return false, so callers must handle a missing config and a
 * failed setup.
 */
using H.Framework;
using H.Framework.Config;
using UnityEngine;
using UnityEngine.Events;

namespace H.Common
{
    public class MockConfigController : MonoBehaviour, IConfigController
    {
        public AnalyticsConfig GetAnalyticsConfig()
        {
            return null;
        }

        public GameConfig GetGameConfig()
        {
            return null;
        }

        public bool SetupCurrentGameConfig(string gameName)
        {
            return false;
        }

        public bool SetupCurrentGameConfig(GameConfig config)
        {
            return false;
        }
    }
}
