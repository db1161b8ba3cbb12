/*
 * Builds the save path for each settings kind by putting the user id into the matching format
 * pattern from SettingsSaveConsts.
 */
using H.Framework;
using H.Framework.Config;
using UnityEngine;

namespace H.Internal.Save
{
    public static class SettingsSavePathBuilder
    {
        public static string BuildSystemSettingsPath(string uid) {
            // string.Format puts uid wherever the pattern has {0}, and returns a pattern with no
            // placeholder unchanged.
            return string.Format(SettingsSaveConsts.SYSTEM_SETTINGS_PATH, uid);
        }

        public static string BuildSocialSettingsPath(string uid) {
            return string.Format(SettingsSaveConsts.SOCIAL_SETTINGS_PATH, uid);
        }

        public static string BuildRemindersSettingsPath(string uid) {
            return string.Format(SettingsSaveConsts.REMINDERS_SETTINGS_PATH, uid);
        }

        public static string BuildHubTutorialSettingsPath(string uid) {
            return string.Format(SettingsSaveConsts.HUB_TUTORIAL_SETTINGS_PATH, uid);
        }
    }
}
