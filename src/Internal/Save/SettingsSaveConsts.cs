/*
 * Save path templates for per-player settings, all under playerSaves/{0}/settings/. For example,
 * string.Format(SYSTEM_SETTINGS_PATH, "p1") gives "playerSaves/p1/settings/systemSettings".
 */
namespace H.Internal.Save
{
    public static class SettingsSaveConsts
    {
        public const string SETTINGS_PATH = "playerSaves/{0}/settings/";
        public const string SYSTEM_SETTINGS_PATH = "playerSaves/{0}/settings/systemSettings";
        public const string SOCIAL_SETTINGS_PATH = "playerSaves/{0}/settings/socialSettings";
        public const string REMINDERS_SETTINGS_PATH = "playerSaves/{0}/settings/remindersSettings";
        public const string HUB_TUTORIAL_SETTINGS_PATH = "playerSaves/{0}/settings/hubTutorialSettings";
    }
}
