using H.Framework;
using H.Framework.Config;
using UnityEngine;

namespace H.Internal.Save
{
    public static class SettingsSavePathBuilder
    {
        /// <summary>
        /// All settings sit under playerSaves/{uid}/settings; uid "u1" gives
        /// playerSaves/u1/settings/systemSettings. uid is inserted as is.
        /// </summary>
        public static string BuildSystemSettingsPath(string uid) {
            return string.Format("playerSaves/{0}/settings/systemSettings", uid);
        }

        public static string BuildSocialSettingsPath(string uid) {
            return string.Format("playerSaves/{0}/settings/socialSettings", uid);
        }

        public static string BuildRemindersSettingsPath(string uid) {
            return string.Format("playerSaves/{0}/settings/remindersSettings", uid);
        }

        public static string BuildHubTutorialSettingsPath(string uid) {
            return string.Format("playerSaves/{0}/settings/hubTutorialSettings", uid);
        }
    }
}
