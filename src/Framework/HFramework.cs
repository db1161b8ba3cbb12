using System;
using System.Collections.Generic;
using System.Linq;
using H.Common;
using H.Framework.Economy;
using H.Framework.Utils;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using AudioModule = H.Framework.Audio.AudioModule;
using AnalyticsConst = H.Common.Analytics.AnalyticsConst;
using AudioToggleMode = H.Framework.Audio.AudioToggleMode;
using H.Framework.Auth;
using H.Framework.PlayerSave;
using H.Framework.Database;
using H.Framework.Scenes;
using H.Framework.Windows;
using H.Framework.Config;
using H.Framework.CrossPromo;
using H.Framework.Analytics;
using H.Framework.Leaderboards;
using H.Framework.Ads;
using H.Internal.Windows;
using H.Framework.Share;

namespace H.Framework
{
    /// <summary>
    /// Entry point to the static H framework.
    /// Wrapper for all the modules inside H framework.
    /// To use methods in this class you need to be 
    /// authorized. Some of the methods 
    /// might be inactive and just do nothing 
    /// if you are not authorized yet.
    /// <para>
    /// Wrapped modules:
    /// <list type="bullet">
    /// <item><description>Audio</description></item>
    /// <item><description>Authorization</description></item>
    /// <item><description>Config</description></item>
    /// <item><description>CrossPromo</description></item>
    /// <item><description>Database</description></item>
    /// <item><description>Economy</description></item>
    /// <item><description>Leaderboards</description></item>
    /// <item><description>Player Saves</description></item>
    /// <item><description>Scenes</description></item>
    /// <item><description>Windows</description></item>
    /// </list>
    /// </para>
    /// 
    /// </summary>
    public static class HFramework
    {
        public static void FadeIn()
        {
            // SceneFade is reached through ScenesModule directly, so this does not go through
            // Scenes.Init and creates no scene module.
            ScenesModule.SceneFade.FadeIn();
        }

        public static void FadeOut()
        {
            ScenesModule.SceneFade.FadeOut();
        }

        #region Ads

        /// <summary>
        /// Ads module wrapper
        /// Provided by h.framework, wraps UnityEngine Advertisement engine.
        /// </summary>
        public static class Ads
        {
            // Internal adsmodule. Provides all methods of the settings.
            private static AdsModule adsModule;
            private static AdsModule AdsModule
            {
                get
                {
                    // The module is found or created on every access. The two true flags are
                    // passed so that it can be created when missing.
                    HUtils.GetComponent(ref adsModule, true, true);
                    // InitializeModule runs on every access to this property, so it runs once per
                    // Ads call and must tolerate repeated calls.
                    adsModule.InitializeModule();
                    return adsModule;
                }
            }

            /// <summary>
            /// Determines if video is ready to be played.
            /// </summary>
            /// <returns></returns>
            public static bool IsReady() { return AdsModule.IsReady; }

            /// <summary>
            /// Plays rewarded video.
            /// </summary>
            /// <param name="resultCallback">Result callback</param>
            public static void ShowRewardedVideo(Action<ShowResult> resultCallback)
            {
                // The ad is requested first, then a loader window is opened with no delay and not
                // as a background window.
                AdsModule.ShowRewardedVideo(resultCallback);
                // If no WindowPrefabs component is found, OpenWindow returns null and no loader
                // appears, but the ad request is still made.
                Windows.OpenWindow(WindowType.AsyncLoader, false, 0f);
            }
        }

        #endregion

        #region Analytics

        /// <summary>
        /// Analytics module.
        /// Internally wraps facebook SDK logEvent and 
        /// Firebase logEvent. As for now differences between methods calls
        /// is not found.
        /// </summary>
        public static class Analytics
        {
            private static AnalyticsModule analyticsModule;
            private static AnalyticsModule AnalyticsModule
            {
                get
                {
                    Init();
                    return analyticsModule;
                }
            }

            private static void Init()
            {
                // The module is created once and then reused for the rest of the session.
                if (analyticsModule != null) { return; }

                // The field is set before SetupConfig, because SetupConfig calls Init on
                // analyticsModule directly.
                analyticsModule = new AnalyticsModule();
                SetupConfig();
            }

            private static void SetupConfig()
            {
                var config = Config.GetConfig<AnalyticsConfig>();
                // When no AnalyticsConfig is registered, a default instance is created so that
                // Init always receives a non-null config.
                if (config == null) { config = ScriptableObject.CreateInstance<AnalyticsConfig>(); }

                analyticsModule.Init(config);
            }

            /// <summary>
            /// Logs custom event.
            /// Sends custom event without any details about monetization.
            /// If you want to track some kind of revenue from ads or purchases
            /// use Monetize Event methods.
            /// </summary>
            /// <param name="eventName">Name of the event.</param>
            /// <param name="eventData">Event data.</param>
            public static void LogCustomEvent(string eventName, Dictionary<string, object> eventData)
            {
                AnalyticsModule.LogCustomEvent(eventName, eventData);
            }

            /// <summary>
            /// Logs monetized event event.
            /// Sends event about monetization to Google Firebase Analytics,
            /// Facebook Analytics.
            /// For Firebase
            /// http://unity3d.com/ads
            /// is used as a source for the event.
            /// </summary>
            /// <param name="eventData">Event data.</param>
            /// <param name="cents">Cents of dollar.</param>
            public static void LogMonetizeEvent(Dictionary<string, object> eventData, long cents)
            {
                AnalyticsModule.LogMonetizeEvent(eventData, cents);
            }
        }

        #endregion

        #region Audio

        /// <summary>
        /// Audio API module.
        /// Plays sounds from pool of audio sources.
        /// Is responsible for playing music
        /// For sound effects is created pool of
        /// 5 Audio Sources, which are used one after another.
        /// 
        /// Has to be on the scene only once (at the initial scene 
        /// most likely).
        /// </summary>
        public static class Audio
        {
            private static AudioModule audioModule;
            private static AudioModule AudioModule
            {
                // The audio module is found or created on demand. The first audio call creates it
                // if it is not yet in the scene.
                get { return HUtils.GetComponent(ref audioModule, true, true); }
            }

            /// <summary>
            /// Sets the enabled value.
            /// </summary>
            /// <param name="toggleMode">Mode to set.</param>
            /// <param name="val">If set to value.</param>
            public static void SetEnabled(AudioToggleMode toggleMode, bool val)
            {
                AudioModule.SetModeValue(toggleMode, val);
            }

            /// <summary>
            /// Gets the enabled value.
            /// </summary>
            /// <returns><c>true</c>, if audio is enabled, <c>false</c> otherwise.</returns>
            /// <param name="toggleMode">Mode to set.</param>
            public static bool GetEnabled(AudioToggleMode toggleMode)
            {
                return AudioModule.GetModeValue(toggleMode);
            }

            /// <summary>
            /// Plays a sound effect.
            /// </summary>
            /// <param name="clip">Audio to play</param>
            public static void PlaySFX(AudioClip clip)
            {
                AudioModule.PlaySFX(clip);
            }

            /// <summary>
            /// Plays sound effect with a volume.
            /// </summary>
            /// <param name="clip">Audio to play</param>
            /// <param name="volume">Volume of the sound</param>
            public static void PlaySFX(AudioClip clip, float volume)
            {
                AudioModule.PlaySFX(clip, volume);
            }

            /// <summary>
            /// Plays background music.
            /// </summary>
            /// <param name="clip">Music to play</param>
            public static void PlayMusic(AudioClip clip)
            {
                AudioModule.PlayMusic(clip);
            }

            /// <summary>
            /// Stops the music.
            /// </summary>
            public static void StopMusic()
            {
                AudioModule.StopMusic();
            }

            /// <summary>
            /// Action which is called on mixer change.
            /// </summary>
            public static UnityAction OnEnabledChange
            {
                get { return AudioModule.OnChange; }
                set { AudioModule.OnChange = value; }
            }

            /// <summary>
            /// Gets the sfx mixer.
            /// </summary>
            /// <returns>The sfx mixer.</returns>
            public static AudioMixerGroup GetSfxMixer()
            {
                return AudioModule.GetSfxMixer();
            }

            /// <summary>
            /// Gets the music mixer.
            /// </summary>
            /// <returns>The music mixer.</returns>
            public static AudioMixerGroup GetMusicMixer()
            {
                return AudioModule.GetMusicMixer();
            }
        }

        #endregion

        #region Authentification

        /// <summary>
        /// Auth wrapper.
        /// Two types of auth is supported, depend on choice.
        /// Anonymous, Facebook
        /// 
        /// Anonymous - gets an uniq UId from Firebase back-end.
        /// Facebook - gets an uniq UId from facebook.
        /// </summary>
        public static class Auth
        {
            private static AuthModule authModule;
            private static AuthModule AuthModule
            {
                get
                {
                    // Every member of Auth goes through this property, so the first use of any of
                    // them creates the auth object.
                    InitAuth();
                    return authModule;
                }
            }

            ///<summary>
            /// Triggers when auth is ok.
            /// This trigger is common for both 
            /// anonymous and FB auth.
            ///</summary>
            public static UnityAction SignInHandler { get { return AuthModule.onSignIn; } set { AuthModule.onSignIn = value; } }
            /// <summary>
            /// Trigers when FB authentification process is ok.
            /// 
            /// Params:
            /// is FB new Reference found
            /// </summary>
            public static UnityAction<bool> SignInFBHandler { get { return AuthModule.onFBSignIn; } set { AuthModule.onFBSignIn = value; } }

            /// <summary>
            /// Triggers when merge QUERY UID action occurs.
            /// Event is fired when the player logged in FB inside the app, 
            /// there was guest progress, but the profile with the same FB 
            /// account was found on FB.
            /// </summary>
            public static UnityAction<string> MergeFBAccount { get { return AuthModule.onFBMerge; } set { AuthModule.onFBMerge = value; } }

            ///<summary>
            /// Triggers when sign out occurs. This can occur from
            /// FB or from Anonymous auth.
            ///</summary>
            public static UnityAction SignOutHandler { get { return AuthModule.onSignOut; } set { AuthModule.onSignOut = value; } }

            ///<summary>
            /// Triggers when merge goes from offline to FB
            /// Event is fired when the player logged in FB in game 
            /// with existing offline progress.
            /// Type that method is subscribed, should get the oldUID 
            /// which is currently playing in Offline mode.
            ///</summary>
            public static UnityAction<string> SignInFromOffline { get { return AuthModule.onSignInFromOffline; } set { AuthModule.onSignInFromOffline = value; } }

            /// <summary>
            /// Sign in.
            /// </summary>
            public static void SignIn()
            {
                AuthModule.SignIn();
            }

            /// <summary>
            /// Sign in anonymously.
            /// </summary>
            public static void SignInAnonymously()
            {
                AuthModule.SignInAnon();
            }

            /// <summary>
            /// Sign in with FB auth.
            /// </summary>
            public static void SignInFacebook()
            {
                // The analytics event is logged before the sign-in call, so it is recorded even
                // when sign-in later fails.
                HCommon.Analytics.LogCustomEvent(Common.Analytics.AnalyticsEventConst.FB_CONNECT_INIT,
                    AnalyticsConst.VALUE_MENU,
                    AnalyticsConst.VALUE_OPTIONS,
                    AnalyticsConst.VALUE_FACEBOOK);

                AuthModule.SignInFacebook();
            }

            /// <summary>
            /// Sign out.
            /// </summary>
            public static void SignOut()
            {
                AuthModule.SignOut();
            }

            /// <summary>
            /// Inits auth service.
            /// </summary>
            public static void InitAuth()
            {
                // The module is created only once. Later calls return without creating a second
                // auth object.
                if (authModule != null) { return; }

                // A dedicated object holds the auth component. DontDestroyOnLoad keeps it, and
                // with it the signed-in state, across scene loads.
                var created = new GameObject("FirebaseAuth");
                authModule = created.AddComponent<AuthModule>();
                created.AddComponent<DontDestroyOnLoad>();
            }

            private static void HandleAnonAuthError(string errorMessage)
            {
                Debug.LogErrorFormat("Anon Auth Error occured: {0}. Retrying...", errorMessage);
                // The error is logged and anonymous sign-in is started again.
                SignInAnonymously();
            }

            private static void HandleFacebookAuthError(string errorMessage)
            {
                Debug.LogErrorFormat("Facebook Auth Error occured: {0}. Retrying...", errorMessage);
                // The error is logged, and the FB connect analytics event is logged again before
                // Facebook sign-in restarts.
                SignInFacebook();
            }

            /// <summary>
            /// Current user object.
            /// </summary>
            public static IUser CurrentUser
            {
                get
                {
                    // InitAuth is also called through AuthModule, so the explicit call here has no
                    // extra effect.
                    InitAuth();
                    return AuthModule.CurrentUser;
                }
            }

            /// <summary>
            /// Is FB authorized.
            /// </summary>
            public static bool IsFBAuthenticated
            {
                get
                {
                    InitAuth();
                    return AuthModule.IsFBAuthenticated;
                }
            }

            /// <summary>
            /// Determines if is playing 
            /// in offline mode.
            /// </summary>
            public static bool IsOffline
            {
                get
                {
                    InitAuth();
                    return AuthModule.IsOffline;
                }
            }
        }

        #endregion

        #region Config

        /// <summary>
        /// Config module wrapper.
        /// Internally uses scriptable 
        /// objects for saving the data about cloud
        /// configs.
        /// </summary>
        public static class Config
        {
            private static ConfigModule configModule;
            /// <summary>
            /// Config is found or created on demand, like the other HUtils-backed modules.
            /// </summary>
            private static ConfigModule ConfigModule { get { return HUtils.GetComponent(ref configModule, true, true); } }

            /// <summary>
            /// Gets the config.
            /// </summary>
            /// <returns>The config.</returns>
            /// <typeparam name="T">The config type.</typeparam>
            public static T GetConfig<T>() where T : AbstractConfig
            {
                return ConfigModule.GetConfig<T>();
            }

            /// <summary>
            /// Gets the config.
            /// </summary>
            /// <returns>The config.</returns>
            /// <param name="configID">Config ID.</param>
            /// <typeparam name="T">The config type.</typeparam>
            public static T GetConfig<T>(string configID) where T : AbstractConfig
            {
                return ConfigModule.GetConfig<T>(configID);
            }

            /// <summary>
            /// Gets the game config.
            /// </summary>
            /// <returns>The game config.</returns>
            /// <param name="gameName">Game name.</param>
            /// <typeparam name="T">Game config type.</typeparam>
            public static T GetGameConfig<T>(string gameName) where T : GameConfig
            {
                return ConfigModule.GetGameConfig<T>(gameName);
            }

            /// <summary>
            /// Sets the current game.
            /// </summary>
            /// <param name="gameName">Game name.</param>
            public static void SetCurrentGame(string gameName)
            {
                ConfigModule.SetCurrentGame(gameName);
            }

            /// <summary>
            /// Sets the current game
            /// </summary>
            /// <param name="config">Config.</param>
            public static void SetCurrentGame(GameConfig config)
            {
                ConfigModule.SetCurrentGameConfig(config);
            }

            /// <summary>
            /// Called when current game config has changed.
            /// </summary>
            public static UnityAction<string> OnCurrentGameConfigChanged
            {
                get { return ConfigModule.OnCurrentGameConfigChanged; }
                set { ConfigModule.OnCurrentGameConfigChanged = value; }
            }

            /// <summary>
            /// Currend game config object.
            /// </summary>
            public static GameConfig CurrentGameConfig
            {
                get
                {
                    return ConfigModule.CurrentGameConfig;
                }
            }

            /// <summary>
            /// List of all configs.
            /// </summary>
            public static List<AbstractConfig> Configs
            {
                get { return ConfigModule.Configs; }
            }

        }

        #endregion

        #region Leader boards

        /// <summary>
        /// Leaderboards module wrapper.
        /// Internally uses Firebase realtime database to query 
        /// leaderboards.
        /// </summary>
        public static class Leaderboards
        {
            private static LeaderboardModule leaderboardModule;
            private static LeaderboardModule LeaderboardModule
            {
                get
                {
                    InitLeaderboards();
                    return leaderboardModule;
                }
            }

            /// <summary>
            /// Gets the best score handler.
            /// </summary>
            /// <value>The get best score handler.</value>
            public static UnityAction<long> GetBestScoreHandler
            {
                get { return LeaderboardModule.getBestScoreHandler; }
                set { LeaderboardModule.getBestScoreHandler = value; }
            }

            /// <summary>
            /// Gets the leaderboard handler.
            /// </summary>
            /// <value>The get leaderboard handler.</value>
            public static UnityAction<List<ScoreNode>, string> GetLeaderboardHandler
            {
                get { return LeaderboardModule.getLeaderboardHandler; }
                set { LeaderboardModule.getLeaderboardHandler = value; }
            }

            /// <summary>
            /// Sets the score.
            /// </summary>
            /// <param name="score">Score.</param>
            public static void SetScore(long score)
            {
                // This overload uses the current game's name with mode "normal" and leaderboard
                // "global". It needs CurrentGameConfig to be set.
                var gameName = Config.CurrentGameConfig.GameName;
                SetScore(gameName, score, LeaderboardConsts.DEFAULT_MODE, LeaderboardConsts.DEFAULT_LEADERBOARD);
            }

            /// <summary>
            /// Sets the score.
            /// </summary>
            /// <param name="gameName">Game name.</param>
            /// <param name="score">Score.</param>
            /// <param name="mode">Mode.</param>
            /// <param name="leaderboard">Leaderboard.</param>
            public static void SetScore(string gameName, long score, string mode, string leaderboard)
            {
                // Scores need a signed-in user, because the UId keys both the profile save and the
                // score entry.
                if (Auth.CurrentUser == null)
                {
                    Debug.LogWarningFormat("Authorization not completed or failed. Finish authorization to use leaderboards");
                    return;
                }

                // The default profile is used as a prototype when no save exists at the user's
                // path.
                var defaultObj = ScriptableObject.CreateInstance<PlayerProfileSave>();
                var profileSave = HFramework.PlayerSave.GetSave<PlayerProfileSave>(
                    SavePathBuilder.BuildPath(Auth.CurrentUser.UId), defaultObj);

                var playerName = profileSave.displayName;
                var avatarURL = profileSave.avatarUrl;

                // A score is submitted only when the profile has both a display name and an avatar
                // URL. Otherwise it is dropped without a log.
                if (string.IsNullOrEmpty(playerName) || string.IsNullOrEmpty(avatarURL))
                {
                    return;
                }

                // The score is written under the current user's UId, along with the name and
                // avatar taken from the profile save.
                LeaderboardModule.SetScore(gameName, score, Auth.CurrentUser.UId, playerName, avatarURL, mode, leaderboard);
            }

            public static void RemoveScore(string gameName, string UId, string mode, string leaderboard)
            {
                // Unlike SetScore and GetLeaderboard, this call does not check that a user is
                // signed in.
                LeaderboardModule.RemoveScore(gameName, UId, mode, leaderboard);
            }

            public static void GetBestScore(string gameName, string mode, string leaderboard, string uid)
            {
                // Like RemoveScore, this does not check sign-in. The result arrives through
                // GetBestScoreHandler, not as a return value.
                LeaderboardModule.GetBestScore(gameName, mode, leaderboard, uid);
            }

            /// <summary>
            /// Gets the leaderboard.
            /// </summary>
            public static void GetLeaderboard()
            {
                // Nothing is requested when no user is signed in, and GetLeaderboardHandler is not
                // called.
                if (Auth.CurrentUser != null)
                {
                    // The defaults are mode "normal", leaderboard "global", and a limit of 100
                    // entries for the current game.
                    GetLeaderboard(LeaderboardConsts.DEFAULT_MODE, LeaderboardConsts.DEFAULT_LEADERBOARD, LeaderboardConsts.DEFAULT_ENTRIES_LIMIT);
                }
            }

            /// <summary>
            /// Gets the leaderboard.
            /// </summary>
            /// <param name="mode">Mode.</param>
            /// <param name="leaderboard">Leaderboard.</param>
            /// <param name="entriesLimit">Entries limit.</param>
            public static void GetLeaderboard(string mode, string leaderboard, int entriesLimit)
            {
                if (Auth.CurrentUser != null)
                {
                    // Results are delivered through GetLeaderboardHandler. These overloads start
                    // the query and return at once.
                    LeaderboardModule.GetLeaderboard(Config.CurrentGameConfig.GameName, mode, leaderboard, entriesLimit);
                }
            }

            /// <summary>
            /// Gets the leaderboard.
            /// </summary>
            /// <param name="mode">Mode.</param>
            /// <param name="leaderboard">Leaderboard.</param>
            /// <param name="fromScore">From score.</param>
            /// <param name="entriesLimit">Entries limit.</param>
            public static void GetLeaderboard(string mode, string leaderboard, long fromScore, int entriesLimit)
            {
                if (Auth.CurrentUser != null)
                {
                    LeaderboardModule.GetLeaderboard(Config.CurrentGameConfig.GameName, mode, leaderboard, fromScore,
                        entriesLimit);
                }
            }

            /// <summary>
            ///  Gets the leaderboard.
            /// </summary>
            /// <param name="gameName">Game name.</param>
            /// <param name="mode">Mode.</param>
            /// <param name="leaderboard">Leaderboard.</param>
            /// <param name="entriesLimit">Entries limit.</param>
            public static void GetLeaderboard(string gameName, string mode, string leaderboard, int entriesLimit)
            {
                if (Auth.CurrentUser != null)
                {
                    LeaderboardModule.GetLeaderboard(gameName, mode, leaderboard, entriesLimit);
                }
            }

            /// <summary>
            /// Gets the leaderboard.
            /// </summary>
            /// <param name="gameName">Game name.</param>
            /// <param name="mode">Mode.</param>
            /// <param name="leaderboard">Leaderboard.</param>
            /// <param name="fromScore">From score.</param>
            /// <param name="entriesLimit">Entries limit.</param>
            public static void GetLeaderboard(string gameName, string mode, string leaderboard, long fromScore,
                int entriesLimit)
            {
                if (Auth.CurrentUser != null)
                {
                    LeaderboardModule.GetLeaderboard(gameName, mode, leaderboard, fromScore, entriesLimit);
                }
            }

            /// <summary>
            /// Inits the leader boards.
            /// </summary>
            public static void InitLeaderboards()
            {
                // The object is created once and kept across scene loads.
                if (leaderboardModule != null) { return; }
                var created = new GameObject("FirebaseLeaderboards");
                leaderboardModule = created.AddComponent<LeaderboardModule>();
                created.AddComponent<DontDestroyOnLoad>();
            }
        }

        #endregion

        #region Player saves

        /// <summary>
        /// Saves module wrapper.
        /// </summary>
        public static class PlayerSave
        {
            private static SaveModule saveModule;
            private static SaveModule SaveModule
            {
                get
                {
                    InitSaveModule();
                    return saveModule;
                }
            }

            /// <summary>
            /// Inits the save module.
            /// </summary>
            public static void InitSaveModule()
            {
                // The module is created once. The subscriptions below are added only on that first
                // creation, so they are never doubled.
                if (saveModule != null) { return; }

                var created = new GameObject("SaveModule");
                saveModule = created.AddComponent<SaveModule>();
                created.AddComponent<DontDestroyOnLoad>();

                // Changing the current game stops running cloud save coroutines, so a pending
                // cloud save does not continue after the game switches.
                Config.OnCurrentGameConfigChanged += saveModule.StopCloudCoroutines;
                // Signing out resets the save module so the previous user's cached saves are not
                // reused. Subscribing here also creates the auth module if it does not exist yet.
                Auth.SignOutHandler += saveModule.Reset;
            }

            /// <summary>
            /// FB and offline merges take the same path. Both fold the old UID's saves into the
            /// current account.
            /// </summary>
            internal static void MergeAccountsFromFB(string oldUID)
            {
                SaveModule.MergeOldAccountWithNew(oldUID);
            }

            internal static void MergeAccountsFromOffline(string oldUID)
            {
                SaveModule.MergeOldAccountWithNew(oldUID);
            }

            /// <summary>
            /// Gets the saved data.
            /// </summary>
            /// <param name="savePath">Save path.</param>
            /// <param name="prototype">Prototype of the save to get</param>
            /// <typeparam name="T">The save type parameter.</typeparam>
            public static T GetSave<T>(string savePath, T prototype) where T : AbstractSaveData
            {
                // The prototype is the value returned when no save exists yet at the path.
                return SaveModule.GetSave(savePath, prototype);
            }

            /// <summary>
            /// Gets the save locally.
            /// </summary>
            /// <returns>The save local.</returns>
            /// <param name="savePath">Save path.</param>
            /// <param name="prototype">Prototype.</param>
            /// <typeparam name="T">The save type parameter.</typeparam>
            public static T GetSaveLocal<T>(string savePath, T prototype) where T : AbstractSaveData
            {
                // This reads only the local copy, without touching the cloud.
                return SaveModule.GetSaveLocal(savePath, prototype);
            }

            /// <summary>
            /// Sets the saved data.
            /// </summary>
            /// <param name="savePath">Save path.</param>
            /// <param name="gameSave">Save to write.</param>
            /// <typeparam name="T">The save type parameter.</typeparam>
            public static void SetSave<T>(string savePath, T gameSave) where T : AbstractSaveData
            {
                SaveModule.SetSave(savePath, gameSave);
            }

            /// <summary>
            /// Sets the save locally.
            /// </summary>
            /// <param name="savePath">Save path.</param>
            /// <param name="gameSave">Save to write.</param>
            /// <typeparam name="T">The save type parameter.</typeparam>
            public static void SetSaveLocal<T>(string savePath, T gameSave) where T : AbstractSaveData
            {
                SaveModule.SetSaveLocal(savePath, gameSave);
            }

            /// <summary>
            /// Fetchs the save.
            /// </summary>
            /// <param name="savePath">Save path.</param>
            /// <param name="prototype">Prototype.</param>
            /// <typeparam name="T">The save type parameter.</typeparam>
            public static void FetchSave<T>(string savePath, T prototype) where T : AbstractSaveData
            {
                // Fetching starts loading the save. Completion is reported through OnSaveFinished,
                // not as a return value.
                SaveModule.FetchSave(savePath, prototype);
            }

            /// <summary>
            /// Clears the save module.
            /// </summary>
            public static void ClearSaveModule()
            {
                SaveModule.Reset();
            }

            /// <summary>
            /// Clears the save coroutines.
            /// </summary>
            public static void ClearSaveCoroutines()
            {
                // An empty game name is passed because StopCloudCoroutines has the same signature
                // as the config-change handler.
                SaveModule.StopCloudCoroutines(string.Empty);
            }

            /// <summary>
            /// Triggered when save is finished.
            /// </summary>
            public static UnityAction<AbstractSaveData> OnSaveFinished
            {
                get { return SaveModule.OnSaveFinished; }
                set { SaveModule.OnSaveFinished = value; }
            }
        }

        #endregion

        #region Scenes

        /// <summary>
        /// Scenes module.
        /// Provides interface to control scenes.
        /// </summary>
        public static class Scenes
        {
            private static ScenesModule scenesModule;
            private static ScenesModule ScenesModule
            {
                get
                {
                    Init();
                    return scenesModule;
                }
            }

            private static void Init()
            {
                // The scene module is created once and kept across scene loads, so fades and loads
                // survive scene changes.
                if (scenesModule != null) { return; }

                var created = new GameObject("SceneModule");
                scenesModule = created.AddComponent<ScenesModule>();

                created.AddComponent<DontDestroyOnLoad>();
            }

            /// <summary>
            /// Loads a scene by name.
            /// </summary>
            /// <param name="name">Name of scene</param>
            /// <param name="mode">Scene load mode (additive or not)</param>
            public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
            {
                // Mode defaults to Single, which replaces the loaded scenes.
                ScenesModule.SceneController.Load(name, mode);
            }

            /// <summary>
            /// Determines if any scene is loading
            /// </summary>
            /// <returns>true if loading</returns>
            public static bool IsLoading()
            {
                return ScenesModule.SceneController.IsLoading;
            }

            /// <summary>
            /// Triggered when scene is loading. Sends new scene
            /// name as string.
            /// </summary>
            public static UnityAction<string> OnLoadScene
            {
                // These events live on SceneController itself, so subscribing here does not create
                // the scene module.
                get { return SceneController.OnLoadScene; }
                set { SceneController.OnLoadScene = value; }
            }

            /// <summary>
            /// Triggered when scene is loaded by name.
            /// </summary>
            public static UnityAction<string> OnSceneLoaded
            {
                get { return SceneController.OnSceneLoaded; }
                set { SceneController.OnSceneLoaded = value; }
            }

            /// <summary>
            /// Gets the name of the current scene.
            /// </summary>
            /// <returns>The current scene name.</returns>
            public static string GetCurrentSceneName()
            {
                // This reads Unity's active scene directly. With additive loads that is the active
                // scene, not necessarily the last one loaded.
                return SceneManager.GetActiveScene().name;
            }
        }

        #endregion

        #region Share

        /// <summary>
        /// Share module.
        /// Shares a screenshot with a text.
        /// </summary>
        public static class Share
        {
            private static ShareService shareService;
            private static ShareService ShareService
            {
                // The share service is found or created on first use.
                get { return HUtils.GetComponent(ref shareService, true, true); }
            }

            /// <summary>
            /// Shares the screenshot.
            /// </summary>
            /// <param name="text">Text to share.</param>
            public static void ShareScreenshot(string text)
            {
                ShareService.Share(text);
            }
        }

        #endregion

        #region Windows

        /// <summary>
        /// Windows module.
        /// Opens, shows and hides windows.
        /// </summary>
        public static class Windows
        {
            private static WindowService windowManager;
            private static WindowEventsController windowEventsController;
            private static WindowPrefabs windowPrefabs;

            private static WindowService WindowManager
            {
                // The two false flags mean the window service is only looked up and never created.
                // It has to be present in the scene, or this returns null.
                get { return HUtils.GetComponent(ref windowManager, false, false); }
            }

            private static WindowEventsController WindowEventsController
            {
                // The events controller, unlike the window service, is created when missing.
                get { return HUtils.GetComponent(ref windowEventsController, true, true); }
            }

            private static WindowPrefabs WindowPrefabs
            {
                // Prefabs are only looked up. OpenWindow checks for null here, but the other
                // window calls do not.
                get { return HUtils.GetComponent(ref windowPrefabs, false, false); }
            }

            /// <summary>
            /// Called when the first window is opened.
            /// </summary>
            public static UnityAction OnFirstWindowOpened
            {
                get { return WindowManager.onFirstWindowOpened; }
                set { WindowManager.onFirstWindowOpened = value; }
            }

            /// <summary>
            /// Called when windows are closed.
            /// </summary>
            public static UnityAction OnWindowsClose
            {
                get { return WindowManager.onWindowsClose; }
                set { WindowManager.onWindowsClose = value; }
            }

            /// <summary>
            /// Called when a vanity item button is clicked.
            /// </summary>
            public static UnityAction<string, string> OnVanityItemButtonClick
            {
                get { return WindowEventsController.onVanityItemButtonClick; }
                set { WindowEventsController.onVanityItemButtonClick = value; }
            }

            /// <summary>
            /// Opens a shared window.
            /// </summary>
            /// <returns>The opened window or null.</returns>
            /// <param name="type">Window type.</param>
            /// <param name="isBackgroundWindow">Is background window.</param>
            /// <param name="delay">Delay.</param>
            public static Window OpenWindow(WindowType type, bool isBackgroundWindow = false, float delay = -1f)
            {
                // With no WindowPrefabs in the scene, opening a window yields null instead of
                // throwing.
                if (WindowPrefabs != null)
                {
                    // The default delay of -1 is passed through as is. The ShowWindow path clamps
                    // negative delays to 0.
                    return WindowPrefabs.OpenSharedWindow(type, isBackgroundWindow, delay);
                }

                return null;
            }

            /// <summary>
            /// Opens the error window.
            /// </summary>
            /// <returns>The error window.</returns>
            /// <param name="title">Title.</param>
            /// <param name="text">Text.</param>
            /// <param name="cancelAction">Cancel action.</param>
            /// <param name="okAction">Ok action.</param>
            public static Window OpenError(string title, string text, UnityAction cancelAction, UnityAction okAction)
            {
                // The Error window is expected to be a WindowInfo. The as-cast yields null for any
                // other type or a missing window, and then no content is set.
                var info = OpenWindow(WindowType.Error) as WindowInfo;
                if (info != null) { info.SetContent(title, text, cancelAction, okAction); }
                return info;
            }

            /// <summary>
            /// Opens the info window.
            /// </summary>
            /// <returns>The info window.</returns>
            /// <param name="title">Title.</param>
            /// <param name="text">Text.</param>
            /// <param name="cancelAction">Cancel action.</param>
            /// <param name="okAction">Ok action.</param>
            public static Window OpenInfo(string title, string text, UnityAction cancelAction, UnityAction okAction)
            {
                // The Info window is expected to be a WindowInfo, just as the Error window is.
                var info = OpenWindow(WindowType.Info) as WindowInfo;
                if (info != null) { info.SetContent(title, text, cancelAction, okAction); }
                return info;
            }

            /// <summary>
            /// Shows the window.
            /// </summary>
            /// <param name="window">Window.</param>
            /// <param name="delay">Delay.</param>
            /// <param name="isBackgroundWindow">Is background window.</param>
            public static void ShowWindow(Window window, float delay, bool isBackgroundWindow = false)
            {
                // Negative delays, including the -1 default used elsewhere, are treated as
                // immediate.
                if (delay < 0f) { delay = 0f; }

                // A null window is ignored.
                if (window != null)
                {
                    // The true flag is passed to the window service along with the delay and
                    // background setting.
                    WindowManager.Show(window, delay, true, isBackgroundWindow);
                }
            }

            /// <summary>
            /// Hides the window, or all windows if none is given.
            /// </summary>
            /// <param name="window">Window.</param>
            public static void HideWindow(Window window)
            {
                // Passing null hides every window instead of doing nothing.
                if (window != null)
                {
                    WindowManager.Hide(window, true);
                }
                else
                {
                    WindowManager.Hide();
                }
            }

            /// <summary>
            /// Hides one window and shows another.
            /// </summary>
            /// <returns>The shown window.</returns>
            /// <param name="windowToHide">Window to hide.</param>
            /// <param name="windowToShow">Window type to show.</param>
            public static Window SwapWindows(Window windowToHide, WindowType windowToShow)
            {
                // The window to show is the shared instance for the type, and it is returned so
                // the caller can fill its content.
                var window = WindowPrefabs.GetSharedWindow(windowToShow);
                WindowManager.SwapWindows(windowToHide, window);
                return window;
            }

            /// <summary>
            /// Hides all windows.
            /// </summary>
            public static void HideAll()
            {
                WindowManager.Hide();
            }

            /// <summary>
            /// Hides all windows of a type.
            /// </summary>
            /// <typeparam name="T">Window type.</typeparam>
            public static void HideAll<T>() where T : Window
            {
                WindowManager.Hide<T>();
            }

            /// <summary>
            /// Gets the top window.
            /// </summary>
            /// <returns>The top window.</returns>
            public static Window GetTopWindow()
            {
                return WindowManager.GetTop();
            }

            /// <summary>
            /// Gets the window of a type.
            /// </summary>
            /// <returns>The window.</returns>
            /// <typeparam name="T">Window type.</typeparam>
            public static T GetWindow<T>() where T : Window
            {
                return WindowManager.GetWindow<T>();
            }

            /// <summary>
            /// Gets the opened windows count.
            /// </summary>
            /// <returns>The opened windows count.</returns>
            public static int GetOpenedWindowsCount()
            {
                return WindowManager.WindowsCount;
            }
        }

        #endregion

        #region Cross Promo

        /// <summary>
        /// Cross promo module.
        /// Internally uses firebase and saves 
        /// all data locally. 
        /// </summary>
        public static class CrossPromo
        {
            private static CrossPromoService service;
            private static CrossPromoService Service
            {
                get
                {
                    InitCrossPromo();
                    return service;
                }
            }

            internal static UnityAction OnInterstitialShown
            {
                // These members are internal and create the cross-promo service on first use.
                get { return Service.OnInterstitialShown; }
                set { Service.OnInterstitialShown = value; }
            }

            internal static void ResetInterstitials()
            {
                Service.ResetInterstitials();
            }

            internal static void ShowInterstitial()
            {
                Service.TryShowInterstitial();
            }

            private static void InitCrossPromo()
            {
                // The service is created once and kept across scene loads, so interstitial state
                // persists between scenes.
                if (service != null) { return; }

                var created = new GameObject("CrossPromoService");
                service = created.AddComponent<CrossPromoService>();
                created.AddComponent<DontDestroyOnLoad>();
            }
        }

        #endregion

        #region Database

        /// <summary>
        /// Database module.
        /// Provides an interface to communicate with 
        /// Firebase cloud Database.
        /// </summary>
        public static class Database
        {
            private static DatabaseModule databaseModule;
            private static DatabaseModule DatabaseModule
            {
                get
                {
                    InitDatabase();
                    return databaseModule;
                }
            }

            /// <summary>
            /// Initialize this instance.
            /// </summary>
            public static void Initialize()
            {
                // The database URL comes from the DatabaseConfig, which must be registered before
                // Initialize is called.
                DatabaseModule.Init(Config.GetConfig<DatabaseConfig>().DatabaseURL);
            }

            private static void InitDatabase()
            {
                // The database object is created once and kept across scene loads. Connection
                // setup happens separately in Initialize.
                if (databaseModule != null) { return; }

                var created = new GameObject("DatabaseModule");
                databaseModule = created.AddComponent<DatabaseModule>();
                created.AddComponent<DontDestroyOnLoad>();
            }
        }
        #endregion

        #region Economy

        /// <summary>
        /// Economy module.
        /// Economy module works with saves only. 
        /// Internally saves three
        /// states: Vanity items, Game Wallet, Player Wallet.
        /// Those three types are stored in separate json files.
        /// 
        /// <para>Vanity items - contain states for all shop items in the game.</para>
        /// <para>Game Wallet - contains Hard, and Soft Curreny.</para>
        /// <para>Player Wallet - contains wallets for each game that is available.</para>
        /// </summary>
        public static class Economy
        {
            private static EconomyModule economyModule;
            private static EconomyModule EconomyModule
            {
                get
                {
                    Init();
                    return economyModule;
                }
            }


            #region Internal methods for register
            private static void PlayerWalletUpdate(PlayerWalletSave playerWallet)
            {
                // With no signed-in user the wallet change is not written to saves at all.
                if (Auth.CurrentUser == null) { return; }
                var UID = Auth.CurrentUser.UId;
                // The player wallet is stored under the user's base save path, so it is shared
                // across games.
                var savePath = SavePathBuilder.BuildWalletSavePath(UID);
                PlayerSave.SetSave(savePath, playerWallet);
            }

            private static void GameWalletUpdate(PlayerGameWalletSave gameWallet)
            {
                if (Auth.CurrentUser == null) { return; }
                var UID = Auth.CurrentUser.UId;
                var currentGame = Config.CurrentGameConfig.GameName;
                // The game wallet is stored per user and per current game. Switching the current
                // game switches where this writes.
                var savePath = SavePathBuilder.BuildWalletSavePath(UID, currentGame);
                PlayerSave.SetSave(savePath, gameWallet);
            }
            #endregion

            /// <summary>
            /// Called when player wallet has updated.
            /// </summary>
            public static UnityAction<PlayerWalletSave> OnPlayerWalletUpdate
            {
                get { return EconomyModule.OnPlayerWalletUpdate; }
                set { EconomyModule.OnPlayerWalletUpdate = value; }
            }

            /// <summary>
            /// Called when game wallet has updated.
            /// </summary>
            public static UnityAction<PlayerGameWalletSave> OnGameWalletUpdate
            {
                get { return EconomyModule.OnGameWalletUpdate; }
                set { EconomyModule.OnGameWalletUpdate = value; }
            }

            /// <summary>
            /// Call this event when 
            /// there is not enough currency to buy something
            /// </summary>
            public static UnityAction OnNotEnoughCurrency
            {
                get { return EconomyModule.OnNotEnoughCurrency; }
                set { EconomyModule.OnNotEnoughCurrency = value; }
            }

            /// <summary>
            /// Called when item bought.
            /// </summary>
            public static UnityAction<string> OnVanityItemBought
            {
                get { return EconomyModule.OnVanityItemBought; }
                set { EconomyModule.OnVanityItemBought = value; }
            }

            /// <summary>
            /// Called when hard currency changed.
            /// </summary>
            public static UnityAction<long> OnHardCurrencyUpdate
            {
                get { return EconomyModule.OnHardCurrencyUpdate; }
                set { EconomyModule.OnHardCurrencyUpdate = value; }
            }

            /// <summary>
            /// Called when soft currency changed.
            /// </summary>
            public static UnityAction<long> OnSoftCurrencyUpdate
            {
                get { return EconomyModule.OnSoftCurrencyUpdate; }
                set { EconomyModule.OnSoftCurrencyUpdate = value; }
            }

            /// <summary>
            /// Gets the vanity shop lists.
            /// </summary>
            /// <returns>The vanity shop lists.</returns>
            public static List<VanityShop> GetVanityShopLists()
            {
                var gameConfig = Config.CurrentGameConfig.EconomyConfig;
                // When the current game has no economy config, a new empty list is returned rather
                // than null.
                if (gameConfig == null) { return new List<VanityShop>(); }

                return gameConfig.VanityShop;
            }

            /// <summary>
            /// Gets the hard currency shop items.
            /// </summary>
            /// <returns>The hard currency shop items.</returns>
            public static List<HardCurrencyShopItem> GetHardCurrencyShopItems()
            {
                // Hard-currency items come from the hub-wide config, not from the current game's
                // config.
                var gameConfig = Config.GetConfig<HubEconomyConfig>();
                if (gameConfig == null) { return new List<HardCurrencyShopItem>(); }

                // Localized store prices are written onto each item before the list is returned.
                foreach (var item in gameConfig.HardCurrencyShopItems)
                {
                    EconomyModule.SetIAPLocalizedPrice(item);
                }

                // The config's own list is returned, so changes made by callers affect the stored
                // config.
                return gameConfig.HardCurrencyShopItems;
            }

            /// <summary>
            /// Gets the soft currency shop items.
            /// </summary>
            /// <returns>The soft currency shop items.</returns>
            public static List<SoftCurrencyShopItem> GetSoftCurrencyShopItems()
            {
                var gameConfig = Config.CurrentGameConfig.EconomyConfig;
                if (gameConfig == null) { return new List<SoftCurrencyShopItem>(); }

                // Soft-currency items come from the current game's economy config, and their
                // prices are localized first.
                foreach (var item in gameConfig.SoftCurrencyShopItems)
                {
                    EconomyModule.SetIAPLocalizedPrice(item);
                }

                return gameConfig.SoftCurrencyShopItems;
            }

            /// <summary>
            /// Gets the soft currency.
            /// </summary>
            /// <returns>The soft currency.</returns>
            public static long GetSoftCurrency()
            {
                return EconomyModule.GetSoftCurrency();
            }

            /// <summary>
            /// Gets the hard currency.
            /// </summary>
            /// <returns>The hard currency.</returns>
            public static long GetHardCurrency()
            {
                return EconomyModule.GetHardCurrency();
            }

            /// <summary>
            /// Gets the items.
            /// </summary>
            /// <returns>The items.</returns>
            /// <param name="category">Category.</param>
            public static List<string> GetItems(string category)
            {
                return EconomyModule.GetItems(category);
            }

            /// <summary>
            /// Gets the items.
            /// </summary>
            /// <returns>The items.</returns>
            public static List<VanityItems> GetItems()
            {
                return EconomyModule.GetItems();
            }

            /// <summary>
            /// Buys vanity item.
            /// </summary>
            /// <returns><c>true</c>, if is bought successfully, <c>false</c> otherwise.</returns>
            /// <param name="itemToBuy">Item to buy.</param>
            /// <param name="category">Category of item to buy (e.g. "hero")</param>
            public static bool BuyVanityItem(VanityShopItem itemToBuy, string category)
            {
                return EconomyModule.BuyVanityItem(itemToBuy, category);
            }

            /// <summary>
            /// Buys a soft currency.
            /// </summary>
            /// <returns><c>true</c>, if is bought successfully, <c>false</c> otherwise.</returns>
            /// <param name="itemToBuy">Item to buy.</param>
            public static bool BuySoftCurrency(SoftCurrencyShopItem itemToBuy)
            {
                // The purchase result is returned here, while BuyHardCurrency below discards it.
                return EconomyModule.BuyCurrency(itemToBuy);
            }

            /// <summary>
            /// Buys the hard currency.
            /// </summary>
            /// <param name="itemToBuy">Item to buy.</param>
            public static void BuyHardCurrency(HardCurrencyShopItem itemToBuy)
            {
                EconomyModule.BuyCurrency(itemToBuy);
            }

            /// <summary>
            /// Determines if it is possible to buy an item.
            /// </summary>
            /// <returns><c>true</c>, if an appropriate currency found for buying an item, <c>false</c> otherwise.</returns>
            /// <param name="itemToBuy">ItemToBuy.</param>
            public static bool CanBuyItem(SoftCurrencyShopItem itemToBuy)
            {
                return EconomyModule.CanBuyItem(itemToBuy);
            }

            /// <summary>
            /// Determines if it is possible to buy an item.
            /// </summary>
            /// <returns><c>true</c>, if to buy an item, <c>false</c> otherwise.</returns>
            /// <param name="itemToBuy">Item to buy.</param>
            public static bool CanBuyItem(VanityShopItem itemToBuy)
            {
                return EconomyModule.CanBuyItem(itemToBuy);
            }

            /// <summary>
            /// Setups the wallets.
            /// </summary>
            /// <param name="playerWallet">Player wallet.</param>
            /// <param name="currentGameWallet">Current game wallet.</param>
            public static void SetupWallets(PlayerWalletSave playerWallet, PlayerGameWalletSave currentGameWallet)
            {
                // The player wallet is set up before the current game wallet.
                EconomyModule.SetupPlayerWallet(playerWallet);
                SetupCurrentGameWallet(currentGameWallet);
            }

            /// <summary>
            /// Setups current game wallet.
            /// </summary>
            /// <param name="currentGameWallet">Current game wallet.</param>
            public static void SetupCurrentGameWallet(PlayerGameWalletSave currentGameWallet)
            {
                EconomyModule.SetupGameWallet(currentGameWallet);
            }

            /// <summary>
            /// Setups player wallet.
            /// </summary>
            /// <param name="playerWallet">Player wallet.</param>
            public static void SetupPlayerWallet(PlayerWalletSave playerWallet)
            {
                EconomyModule.SetupPlayerWallet(playerWallet);
            }

            /// <summary>
            /// Gets the game wallet. (Current game)
            /// </summary>
            /// <returns>The game wallet.</returns>
            public static PlayerGameWalletSave GetGameWallet()
            {
                return EconomyModule.PlayerGameWallet;
            }

            /// <summary>
            /// Gets the player wallet (global wallet)
            /// </summary>
            /// <returns>The player wallet.</returns>
            public static PlayerWalletSave GetPlayerWallet()
            {
                return EconomyModule.PlayerWallet;
            }

            internal static void Init()
            {
                if (economyModule != null) { return; }

                var created = new GameObject("EconomyModule");
                // The field is assigned before PrepareEconomyModule runs, and that order matters.
                // GetSoftCurrencyShopItems reaches EconomyModule, which calls Init again, and the
                // null guard above then returns at once instead of creating a second module.
                economyModule = created.AddComponent<EconomyModule>();
                created.AddComponent<DontDestroyOnLoad>();
                // Setup runs only once, on the first access that creates the module. Wallet
                // handlers and IAP items are wired here and not again later.
                PrepareEconomyModule(economyModule);
            }

            private static void PrepareEconomyModule(EconomyModule module)
            {
                module.InitializeModule();
                List<SoftCurrencyShopItem> IAPSoftCurrency = null;
                // Soft-currency IAP items are read only when a current game config exists.
                // Otherwise the IAP service is set up with null.
                if (Config.CurrentGameConfig != null)
                {
                    // This call also sets the localized price on each soft-currency item before it
                    // is handed to the IAP service.
                    IAPSoftCurrency = GetSoftCurrencyShopItems();
                }
                module.SetupIAPService(IAPSoftCurrency);
                // These handlers persist every wallet change to player saves. The += reads the
                // module's current delegate through the property and writes the combined one back.
                OnPlayerWalletUpdate += PlayerWalletUpdate;
                OnGameWalletUpdate += GameWalletUpdate;
            }
        }

        #endregion
    }
}
