/*
 * Holds the string keys and values that analytics code passes to the logging calls: AnalyticsConst
 * supplies parameter keys and parameter values, and AnalyticsEventConst supplies event names. The
 * members are static string fields, read at run time and usable anywhere a string is expected,
 * including as dictionary keys. Entries containing {0} are composite format templates for
 * string.Format. Several values repeat across members, so two different names can put the same
 * string into the logged data.
 */
namespace H.Common.Analytics
{
    public static class AnalyticsConst
    {
        /// <summary>
        /// The shown base controller puts a context value such as VALUE_GAMEPLAY or VALUE_LAUNCH
        /// under st1, while PARAM_VALUE carries a number such as the current score cast to int or
        /// the constant 1.
        /// </summary>
        public static string PARAM_FIRST = "st1";
        public static string PARAM_SECOND = "st2";
        public static string PARAM_THIRD = "st3";
        public static string PARAM_NAME = "name";
        public static string PARAM_VALUE = "value";
        /// <summary>
        /// PARAM_SKU, PARAM_ID, PARAM_ONLINE and PARAM_HUB_FLAG are added to every event by the
        /// base parameter step with Dictionary.Add, so an event dictionary that already holds one
        /// of these keys makes Add throw ArgumentException. The sku value is the configured sku in
        /// lower case, or the game name in lower case while in gameplay, and hub is added as false.
        /// </summary>
        public static string PARAM_SKU = "sku";
        public static string PARAM_HUB_FLAG = "hub";
        public static string PARAM_ID= "id";
        public static string PARAM_ID_TYPE = "id_type";

        /// <summary>
        /// PARAM_ONLINE is sent as true unless Unity reports the network as NotReachable.
        /// </summary>
        public static string PARAM_ONLINE = "online";
        public static string PARAM_SESSIONS = "sessions";
        
        /// <summary>
        /// Per-game templates: string.Format(PARAM_RANK_GAME, "x") gives "rank_x". PARAM_BEST_SCORE
        /// and PARAM_GAMES are the unformatted keys and do not collide with these.
        /// </summary>
        public static string PARAM_BEST_SCORE_GAME = "best_score_{0}";
        public static string PARAM_RANK_GAME = "rank_{0}";
        public static string PARAM_GAMES_PLAYED = "games_{0}";
        
        /// <summary>
        /// PARAM_TAPS is incremented in the game statistics save on each frame where the first
        /// touch is in its Began phase, and the save is then stored locally.
        /// </summary>
        public static string PARAM_TAPS = "taps";
        public static string PARAM_GAMES = "games";
        public static string PARAM_BEST_SCORE = "best_score";
        public static string PARAM_CHIPS_ADDED = "chips_added";
        public static string PARAM_CHIPS_SPENT = "chips_spent";
        public static string PARAM_CHIPS = "chips";
        public static string PARAM_BASKETS = "baskets";
        public static string PARAM_TIME ="time";
        public static string PARAM_MAX_COMBO = "max_combo";
        public static string PARAM_FLOORS = "floors";
        public static string PARAM_MAX_FLOORS = "max_floors";

        public static string PARAM_LAST_NAME = "last_name";
        public static string PARAM_FIRST_NAME = "first_name";
        public static string PARAM_AVATAR_ID = "avatar_id";
        public static string PARAM_RANK = "rank";
        public static string PARAM_SCORE_PAUSE = "score_when_paused";
        public static string PARAM_SCORE_RESUME = "score_when_resumed";
        public static string PARAM_FINAL_SCORE = "final_score";
        public static string PARAM_SCORE_EXIT = "score_when_exited";
        public static string PARAM_PRESET_ID = "preset_id";
        public static string PARAM_NICKNAME = "nickname";

        public static string PARAM_MENU_ADDONS = "menu_addons";
        public static string PARAM_INGAME_ADDONS = "ingame_addons";
            

        public static string VALUE_PAUSE = "pause";
        public static string VALUE_GAME_END = "game_end";
        public static string VALUE_LAUNCH = "launch";
        public static string VALUE_MENU = "menu";
        public static string VALUE_GAMEPLAY = "gameplay";
        public static string VALUE_BUTTON = "button";
        public static string VALUE_EXIT = "exit";
        public static string VALUE_OPTIONS = "options";
        public static string VALUE_FACEBOOK = "facebook";
        public static string VALUE_PROFILE = "profile";
        public static string VALUE_CUSTOM = "custom";
        /// <summary>
        /// VALUE_OFFLINE_ID, VALUE_ONLINE_ID and VALUE_FACEBOOK_ID share their strings with
        /// PARAM_ONLINE and VALUE_FACEBOOK, so the logged string alone cannot tell which member
        /// produced it.
        /// </summary>
        public static string VALUE_OFFLINE_ID = "offline";
        public static string VALUE_ONLINE_ID = "online";
        public static string VALUE_FACEBOOK_ID = "facebook";
        public static string VALUE_MONETIZATION = "monetization";
        public static string VALUE_CONTINUE = "continue";
        public static string VALUE_APP = "app";
        public static string VALUE_UNITYADS = "unity_ads";
    }

    public static class AnalyticsEventConst
    {
        /// <summary>
        /// LAUNCH is logged on sign-in with st1 set to VALUE_LAUNCH and value 1. RESUME is logged
        /// when the application regains focus, but only once the subscriptions are in place.
        /// </summary>
        public static string LAUNCH = "launch";
        public static string RESUME = "resume";
        public static string LAUNCH_OPENED = "launch_opened";
        public static string BACK_OPENED = "back_opened";
        public static string VIDEO_STARTED = "video_started";
        /// <summary>
        /// The member name and its string differ; the event name actually logged is video_finished.
        /// </summary>
        public static string VIDEO_ENDED = "video_finished";
        public static string RANK_CLICKED = "rank_clicked";
        public static string OPTIONS_CLICK = "options_clicked";
        public static string INFO_CLICK = "info_clicked";
        public static string INFO_DISPLAYED = "info_displayed";
        public static string PLAY_CLICKED = "play_clicked";
        public static string INFO_CLOSED = "info_closed";
        public static string GAME_RETURNED = "game_returned";
        public static string PRESETS_CLICKED = "presets_clicked";
        public static string MUSIC_OFF = "music_turned_off";
        public static string MUSIC_ON = "music_turned_on";
        public static string SOUND_OFF = "sound_turned_off";
        public static string SOUND_ON = "sound_turned_on";
        public static string ABOUT_CLICK = "about_clicked";
        public static string SUPPORT_CLICK = "contact_support_clicked";
        /// <summary>
        /// FOCUS_LOST and FOCUS_RESUMED are chosen when a pause comes from a focus change, and
        /// GAME_PAUSED and GAME_RESUME otherwise. Each carries st1 set to VALUE_GAMEPLAY and the
        /// current score as an int.
        /// </summary>
        public static string FOCUS_LOST = "focus_lost";
        public static string FOCUS_RESUMED = "focus_resumed";
        public static string GAME_EXIT_DISPLAYED = "game_exit_displayed";
        public static string GAME_EXIT_YES = "game_exit_yes";
        public static string GAME_EXIT_NO = "game_exit_no";
        public static string GAME_PAUSED = "game_paused";
        public static string GAME_RESUME = "game_resume";
        public static string GAME_EXITED = "game_exited";
        public static string GAME_STARTED = "game_started";
        public static string GAME_FINISHED = "game_finished";
        public static string GAME_CONTINUED = "game_continued";
        public static string BACK_TO_HUB = "back_to_hub_button";
        public static string COMBO = "combo";
        public static string BASKET_HIT = "basket_hit";
        public static string FB_CONNECT_INIT = "fb_connect_initiated";
        public static string FB_CONNECT_FAILED = "fb_connect_failed";
        public static string FB_CONNECT_SUCCESS = "fb_connect_completed";
        public static string PROFILE_OPENED = "profile_opened";
        public static string NAME_CHANGED = "name_changed";
        public static string AVATAR_CHANGED = "avatar_changed";
        public static string PRESET_CHOSEN = "preset_chosen";
        public static string PRESET_UNLOCKED = "preset_unlocked";
        public static string PRESET_LOCKED= "preset_locked";

        /// <summary>
        /// Formatting ADDON_ACTIVATED with one of the addon names below, for example ADDON_UNDO,
        /// gives "undo_activated".
        /// </summary>
        public static string ADDON_ACTIVATED = "{0}_activated";
        public static string ADDON_HEADSTART = "headstart";
        public static string ADDON_COIN_DOUBLER = "coin_doubler";
        public static string ADDON_INSURANCE = "insurance";
        public static string ADDON_UNDO = "undo";
        public static string ADDON_TIME_LAPSE = "time_lapse";
    }
}
