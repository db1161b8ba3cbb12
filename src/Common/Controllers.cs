/*
 * Declares the contracts the app's controllers implement: app lifecycle, audio, config, game flow,
 * the gameplay score display, leaderboards, saves, shop currency, and Facebook sign-in. The two
 * enums sit beside them because IShopController and IAudioController take them as arguments. The
 * interfaces hold no state and declare no order between their members. Events are settable
 * UnityAction properties rather than C# events, so any holder of the interface can replace or
 * combine subscribers.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using H.Framework.Audio;
using H.Framework.Config;
using H.Framework.PlayerSave;

namespace H.Common
{
    /// <summary>
    /// Chooses which balance IShopController's GetCurrency, TryAddCurrency and TryRemoveCurrency
    /// read or change.
    /// </summary>
    public enum CurrencyType
    {
        Hard,
        Soft
    }

    public enum SFXType
    {
        OpenGame,
        Locked,
        NewMessage,
        OpenPopup,
        ToggleOn,
        ToggleOff,
        OpenWindow,
        CloseWindow,
        Tap,
        Spinner,
        Share
    }

    public interface IAppController
    {
        void InitApp();
        void AppStart();
        void AppEnd();
        /// <summary>
        /// These are settable delegate properties, so assigning with = drops every handler already
        /// attached, while += adds one more.
        /// </summary>
        UnityAction OnAppStart { get; set; }
        UnityAction OnAppEnd { get; set; }
        UnityAction OnAppInit { get; set; }
    }

    public interface IAudioController
    {
        /// <summary>
        /// The int returned by PlayTapDown is what PlayTapUp takes back, so a release can be
        /// matched to its own press.
        /// </summary>
        int PlayTapDown();
        void PlayTapUp(int tapId);
        void PlaySFX(SFXType type);
        void PlaySFX(AudioClip clip, float volume);
        void PlayMusic(AudioClip musicClip);
        void StopMusic();
        /// <summary>
        /// The setter and GetAudioComponent both take an AudioToggleMode (Both, SFX or Music), so a
        /// flag is set and read per mode.
        /// </summary>
        void TurnAudioComponent(AudioToggleMode mode, bool val);
        bool GetAudioComponent(AudioToggleMode mode);
        AudioMixerGroup GetSfxMixer();
        AudioMixerGroup GetMusicMixer();
    }

    public interface IConfigController
    {
        /// <summary>
        /// Both overloads report success as a bool; one picks the config by game name, the other
        /// takes a GameConfig object directly.
        /// </summary>
        bool SetupCurrentGameConfig(string gameName);
        bool SetupCurrentGameConfig(GameConfig config);
        GameConfig GetGameConfig();
        AnalyticsConfig GetAnalyticsConfig();
    }

    public interface IGameController
    {
        UnityAction OnInitComplete { get; set; }
        UnityAction OnGameStarted { get; set; }
        UnityAction OnGameEnded { get; set; }
        UnityAction<bool, bool> OnGamePaused { get; set; }
        UnityAction OnGameRestart { get; set; }
        UnityAction OnGameContinue { get; set; }
        UnityAction OnGameplayStart { get; set; }
        UnityAction OnGameplayEnd { get; set; }
        void GameStarted();
        void GameEnded();
        void GameplayStarted();
        void GameplayEnded();
        void RestartGame();
        bool CanContinue();
        void ContinueGame();
        /// <summary>
        /// focusLost defaults to false, so a plain PauseGame() call passes false.
        /// </summary>
        void PauseGame(bool focusLost = false);
    }

    public interface IGameplayInterface
    {
        void Create(Font font);
        Font GetGameFont();
        void Show();
        void Hide();
        /// <summary>
        /// Scores are long, so values above int's 2,147,483,647 still fit.
        /// </summary>
        void UpdateScore(long score);
        long GetScore();
    }

    public interface ILeaderboardsController
    {
        void UpdateLeaderboardInfo(PlayerProfileSave playerInfo);
    }

    public interface ISaveController
    {
        PlayerProfileSave GetPlayerProfile(string savePath);
        void SetupGameWallet(string walletPath);
        void SetupPlayerWallet(string walletPath);
        void ClearCachedSaves();
    }

    public interface IShopController
    {
        long GetCurrency(CurrencyType type);
        /// <summary>
        /// Both report the outcome as a bool rather than throwing, so a caller has to check it
        /// before treating the balance as changed.
        /// </summary>
        bool TryAddCurrency(CurrencyType type, long amount);
        bool TryRemoveCurrency(CurrencyType type, long amount);
        bool TryBuyItem(VanityShopItem item, string category);
        /// <summary>
        /// Unlike the two TryBuyItem overloads, BuyItem returns void, so its outcome does not come
        /// back as a return value.
        /// </summary>
        void BuyItem(HardCurrencyShopItem item);
        bool TryBuyItem(SoftCurrencyShopItem item);
        VanityShop GetVanityShop(string category);
    }

    public interface ISocialController
    {
        UnityAction OnSignOut { get; set; }
        /// <summary>
        /// Sign-in success and the fetched name and picture arrive through these callbacks, not as
        /// return values of the calls below.
        /// </summary>
        UnityAction<bool> OnLogInFBCompleted { get; set; }
        UnityAction<string> OnFBNameFetched { get; set; }
        UnityAction<string> OnFBPictureFetched { get; set; }
        void LogInFacebook();
        void FetchProfilePicture();
        void FetchProfileName();
        bool IsFBLoggedIn();
        void LogOutFacebook();
    }
}
