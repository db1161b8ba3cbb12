/*
 * Opens the window type set in the Inspector. For settings, customization and leaderboards it
 * first logs a click event with a screen name, and other types open without logging.
 */
using H.Common;
using H.Common.Analytics;
using H.Framework;
using H.Framework.Windows;
using UnityEngine;

namespace H.Internal.Windows
{
    public class WindowOpeningButton : MonoBehaviour
    {
        [SerializeField] WindowType type = default;

        public void OpenWindow()
        {
            // Logging runs before opening, so the checks for open pause or result windows see the
            // state from before this window appears.
            LogAnalyticsEvent();
            HFramework.Windows.OpenWindow(type);
        }

        private void LogAnalyticsEvent()
        {
            switch (type)
            {
                case WindowType.Settings:
                    // Settings clicks always report the menu screen.
                    HCommon.Analytics.LogCustomEvent(AnalyticsEventConst.OPTIONS_CLICK,
                                                     AnalyticsConst.VALUE_MENU,
                                                     AnalyticsConst.VALUE_BUTTON,
                                                     AnalyticsConst.VALUE_MENU);
                    break;

                case WindowType.Customization:
                    LogPresetsClicked();
                    break;

                case WindowType.Leaderboards:
                    LogRankClicked();
                    break;

                default: break;
            }
        }

        private static void LogPresetsClicked()
        {
            string screenName = AnalyticsConst.VALUE_MENU;

            // GetWindow results are tested as Unity objects, so a missing window counts as false.
            // Later checks win: with both a pause and a result window open the screen is reported
            // as game end, and with neither as menu.
            if (HInternal.Windows.GetWindow<WindowPause>())
                screenName = AnalyticsConst.VALUE_PAUSE;

            if (HInternal.Windows.GetWindow<WindowResult>())
                screenName = AnalyticsConst.VALUE_GAME_END;

            HCommon.Analytics.LogCustomEvent(AnalyticsEventConst.PRESETS_CLICKED,
                                             AnalyticsConst.VALUE_MENU,
                                             AnalyticsConst.VALUE_BUTTON,
                                             screenName);
        }

        private static void LogRankClicked()
        {
            // Rankings only tell pause apart from menu, and a result window is not checked.
            string screenName = AnalyticsConst.VALUE_MENU;

            if (HInternal.Windows.GetWindow<WindowPause>())
                screenName = AnalyticsConst.VALUE_PAUSE;

            HCommon.Analytics.LogCustomEvent(AnalyticsEventConst.RANK_CLICKED,
                                             AnalyticsConst.VALUE_MENU,
                                             AnalyticsConst.VALUE_BUTTON,
                                             screenName);
        }
    }
}
