/*
 * Holds the framework's service contracts (analytics, auth, remote config, database, economy,
 * leaderboards and saving) together with constant tables for leaderboard node names and save path
 * templates. Many services return void and deliver their results through settable UnityAction
 * properties instead. For example, GetBestScore hands its score to GetBestScoreHandler, the
 * economy reports balances through its update callbacks, and cloud saves report through
 * OnSaveFinished. Save paths are composite-format templates whose placeholders are filled with
 * string.Format.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using H.Common;
using H.Framework.Config;
using H.Framework.PlayerSave;

namespace H.Framework
{
    public interface IModule
    {
        void InitializeModule();
    }
}

namespace H.Framework.Analytics
{
    public interface IAnalyticsService
    {
        void Initialize(AnalyticsConfig config);
        void LogCustomEvent(string eventName, Dictionary<string, object> eventData);
        /// <summary>
        /// The amount is a whole number of cents, so a price of 4.99 is passed as 499.
        /// </summary>
        void LogMonetizeEvent(Dictionary<string, object> eventData, long cents);
    }
}

namespace H.Framework.Audio
{
    public enum AudioToggleMode
    {
        Both,
        SFX,
        Music
    }
}

namespace H.Framework.Auth
{
    public interface IAuthService
    {
        void SignIn();
        void SignInAnon();
        void SignInOffline();
        void SignInWithFacebook();
        void SignOut();
        UnityAction OnSignIn { get; set; }
        UnityAction<bool> OnSignInFB { get; set; }
        UnityAction<string> OnFBMerge { get; set; }
        UnityAction OnSignOut { get; set; }
        UnityAction<string> OnSignInFromOffline { get; set; }
        UnityAction<string> OnSignInAnonError { get; set; }
        UnityAction<string> OnSignInFBError { get; set; }
        IUser CurrentUser { get; }
        bool IsFacebookAuthenticated { get; }
        bool IsOffline { get; }
    }

    public interface IUser
    {
        string DisplayName { get; }
        string UId { get; }
        Uri AvatarUrl { get; }
    }
}

namespace H.Framework.Config
{
    public interface IRemoteConfigService
    {
        void Initialize(float fetchDelay);
        /// <summary>
        /// Takes the AbstractConfig base type, so one call covers any config class derived from it.
        /// </summary>
        void ApplyRemoteConfig(AbstractConfig config);
        bool IsChanged { get; }
    }
}

namespace H.Framework.Database
{
    public interface IDatabaseService
    {
        void Init(string url);
    }
}

namespace H.Framework.Economy
{
    public interface IEconomyService
    {
        /// <summary>
        /// The two overloads differ only in wallet type: the player-wide PlayerWalletSave or the
        /// per-game PlayerGameWalletSave.
        /// </summary>
        void SetupPlayerWallet(PlayerWalletSave playerWallet);
        void SetupPlayerWallet(PlayerGameWalletSave gameWallet);
        void BuyVanityItem(VanityShopItem itemToBuy, string category);
        void BuySoftCurrency(SoftCurrencyShopItem itemToBuy);
        void BuyHardCurrency(HardCurrencyShopItem itemToBuy);
        void SetIAPLocalizedPrice(SoftCurrencyShopItem item);
        void SetIAPLocalizedPrice(HardCurrencyShopItem item);
        /// <summary>
        /// Balance changes come out here as new values (long for the two currencies), separate from
        /// the Buy calls, which return void.
        /// </summary>
        UnityAction<PlayerGameWalletSave> OnGameWalletUpdate { get; set; }
        UnityAction<string> OnVanityItemBought { get; set; }
        UnityAction<long> OnHardCurrencyUpdate { get; set; }
        UnityAction<long> OnSoftCurrencyUpdate { get; set; }
    }
}

namespace H.Framework.Leaderboards
{
    /// <summary>
    /// Internal, so only code in the same assembly can use this contract.
    /// </summary>
    internal interface ILeaderboardService
    {
        /// <summary>
        /// Returns void; the score arrives through GetBestScoreHandler.
        /// </summary>
        void GetBestScore(string gameName, string mode, string leaderboard, string uid);
        void SetScore(string gameName, long score, string uid, string displayName, string avatarUrl, string gameMode, string leaderboard);
        void RemoveScore(string gameName, string UId, string mode, string leaderboard);
        /// <summary>
        /// The two overloads differ only in the fromScore start point. Rows come back through
        /// GetLeaderboardHandler as a list plus a string, and failures go to the errorHandler
        /// passed with each call.
        /// </summary>
        void GetLeaderboard(string gameName, string mode, string leaderboard, int entriesLimit, UnityAction<string> errorHandler);
        void GetLeaderboard(string gameName, string mode, string leaderboard, long fromScore, int entriesLimit, UnityAction<string> errorHandler);
        UnityAction<long> GetBestScoreHandler { get; set; }
        UnityAction<List<ScoreNode>, string> GetLeaderboardHandler { get; set; }
    }

    public static class LeaderboardConsts
    {
        /// <summary>
        /// Node names for the leaderboard data tree, plus defaults: at most 100 entries per fetch
        /// and an index range of 0 to 5.
        /// </summary>
        public const string DEFAULT_LEADERBOARD = "global";
        public const string DEFAULT_MODE = "normal";
        public const string LEADERBOARD_ROOT_NODE = "leaderboards";
        public const string SCORE_NODE = "score";
        public const string TIMESTAMP_NODE = "timestamp";
        public const string DISPLAY_NODE = "displayName";
        public const string AVATAR_NODE = "avatarUrl";
        public const int DEFAULT_ENTRIES_LIMIT = 100;
        public const int DEFAULT_ENTRIES_START = 0;
        public const int DEFAULT_ENTRIES_END = 5;
    }
}

namespace H.Framework.PlayerSave
{
    public interface ISaveService
    {
        /// <summary>
        /// Errors come back through onSaveErrorHandler rather than by throwing. useSaveCoroutines
        /// is true unless a caller passes false.
        /// </summary>
        void SaveData<T>(string savePath, T saveData, UnityAction<string> onSaveErrorHandler, bool useSaveCoroutines = true) where T : AbstractSaveData;
        /// <summary>
        /// The caller supplies a prototype instance of the same type T as the value it gets back.
        /// </summary>
        T GetData<T>(string savePath, T prototype) where T : AbstractSaveData;
        void ClearStoredData();
    }

    /// <summary>
    /// Adds cloud fetch, explicit local save and load, and stopping of running coroutines.
    /// Completion is reported through OnSaveFinished.
    /// </summary>
    public interface ICloudSaveService : ISaveService
    {
        void FetchData<T>(string savePath, T prototype) where T : AbstractSaveData;
        void StopCoroutines();
        void SaveDataLocally<T>(string savePath, T save, UnityAction<string> errorHandler) where T : AbstractSaveData;
        T GetDataLocally<T>(string savePath, T prototype) where T : AbstractSaveData;
        UnityAction<AbstractSaveData> OnSaveFinished { get; set; }
    }

    public static class PlayerSaveConsts
    {
        public const string PROFILE_SAVE = "playerProfile";
        public const string PLAYER_SAVES = "playerSaves";
        public const string PLAYER_GAMES_SAVES = "games";
        public const string PLAYER_WALLET = "wallet";
        public const string STATISTICS = "statistics";
        /// <summary>
        /// Each {0} and {1} is a string.Format slot. For example,
        /// string.Format(PLAYER_SAVE_GAME_PATH, "p1", "ski") gives "playerSaves/p1/games/ski/save".
        /// Giving fewer arguments than the template has slots throws FormatException.
        /// </summary>
        public const string PLAYER_SAVE_PATH = "playerSaves/{0}/";
        /// <summary>
        /// The path templates repeat the segment names above as literal text rather than building
        /// on those constants, so changing a segment constant leaves these paths as they are.
        /// </summary>
        public const string PLAYER_SAVE_PROFILE_PATH = "playerSaves/{0}/playerProfile";
        public const string PLAYER_SAVE_WALLET_PATH = "playerSaves/{0}/wallet";
        public const string PLAYER_SAVE_GAME_PATH = "playerSaves/{0}/games/{1}/save";
        public const string PLAYER_SAVE_GAME_WALLET_PATH = "playerSaves/{0}/games/{1}/wallet";
        public const string PLAYER_PROFILE_STATISTICS_PATH = "playerSaves/{0}/statistics";
        public const string PLAYER_GAME_STATISTICS_PATH = "playerSaves/{0}/games/{1}/statistics";
    }
}

namespace H.Framework.Utils
{
    public enum Platform
    {
        Android,
        iOS
    }
}

namespace H.Framework.Windows
{
    public interface IWindowAnimation
    {
        float Show();
        float Hide();
    }

    public enum WindowType
    {
        Settings,
        Profile,
        GameList,
        Leaderboards,
        HardCurrencyShop,
        Error,
        Avatars,
        CreatePlayer,
        Loading,
        Customization,
        InGameLeaderboards,
        InGameCurrencyShop,
        Info,
        FacebookLogin,
        InGameCurrencyTransfer,
        About,
        InGamePause,
        InGameResult,
        AsyncLoader,
        CameraFlash,
        Interstitial,
        MiniHub
    }
}
