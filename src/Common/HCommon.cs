/*
 * Gives the game one static entry point, split into nested classes by feature: ads, analytics, app
 * lifecycle, audio, config, cross promotion, game flow, gameplay UI, leaderboards, saves, scenes,
 * sharing, shop, social and windows. Most members pass straight through to HFramework or
 * HInternal. Several sections keep a controller that is found in the scene or else created on
 * first use, through a private getter that runs the Init method on every access. Events are
 * properties that forward one delegate slot, so assigning with = replaces existing handlers and +=
 * keeps them. Save paths and leaderboard calls depend on the current config's game name and
 * HFramework.Auth.CurrentUser.
 */
using System.Collections.Generic;
using H.Common.Analytics;
using H.Common.Utils;
using H.Common;
using H.Framework;
using H.Framework.Audio;
using H.Framework.Config;
using H.Framework.Leaderboards;
using H.Framework.PlayerSave;
using H.Framework.Utils;
using H.Framework.Windows;
using H.Internal;
using H.Internal.Windows;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;

namespace H.Common
{
    /// <summary>
    /// No shared start-up step exists. The first call into a section that uses a controller is what
    /// creates that section's controller.
    /// </summary>
    public static class HCommon
    {
		public static class Ads
		{
			public static bool IsReady(){
				return HFramework.Ads.IsReady();
			}

			/// <summary>
			/// The video-start event is logged before the video is handed to the framework. It is
			/// therefore recorded whatever the result, and only resultCallback learns the outcome.
			/// </summary>
			public static void ShowRewardedVideo(System.Action<UnityEngine.Advertisements.ShowResult> resultCallback)
			{
				string eventName = AnalyticsEventConst.VIDEO_STARTED;
				string firstParameter = AnalyticsConst.VALUE_MONETIZATION;
				string secondParameter = AnalyticsConst.VALUE_CONTINUE;
				string thirdParameter = AnalyticsConst.VALUE_UNITYADS;
				// PARAM_VALUE of 1 goes in first. LogCustomEvent then adds the three values under
				// PARAM_FIRST, PARAM_SECOND and PARAM_THIRD, so the handler sees four entries.
				var parameters = new Dictionary<string, object>() {
					{ AnalyticsConst.PARAM_VALUE, 1 },
				};
				HCommon.Analytics.LogCustomEvent(eventName, firstParameter, secondParameter, thirdParameter, parameters);
				
				HFramework.Ads.ShowRewardedVideo(resultCallback);
			}
		}

		public static class Analytics
		{
			/// <summary>
			/// Every overload ends here with an event name and a dictionary. With no handler
			/// assigned, the event is dropped silently.
			/// </summary>
			public static UnityAction<string, Dictionary<string, object>> OnLogCustomEvent;

			/// <summary>
			/// The short overloads start from a new empty dictionary, so the positional values are
			/// its only entries.
			/// </summary>
			public static void LogCustomEvent(string eventName, object firstValue)
			{
				LogCustomEvent(eventName, firstValue, new Dictionary<string, object>());
			}
			public static void LogCustomEvent(string eventName, object firstValue, object secondValue)
			{
				LogCustomEvent(eventName, firstValue, secondValue, new Dictionary<string, object>());
			}
			public static void LogCustomEvent(string eventName, object firstValue, object secondValue, object thirdValue)
			{
				LogCustomEvent(eventName, firstValue, secondValue, thirdValue, new Dictionary<string, object>());
			}

			/// <summary>
			/// firstValue is added to the caller's dictionary in place, which changes it even when
			/// no handler listens. Dictionary.Add throws ArgumentException if PARAM_FIRST is
			/// already present, and a null dictionary throws before anything is sent.
			/// </summary>
			public static void LogCustomEvent(string eventName, object firstValue, Dictionary<string, object> parameters)
			{
				parameters.Add(AnalyticsConst.PARAM_FIRST, firstValue);
				if (OnLogCustomEvent != null)
				{
					OnLogCustomEvent(eventName, parameters);
				}
			}
			/// <summary>
			/// Works like the one-value form and also adds PARAM_SECOND. Either key already being
			/// in the dictionary makes Add throw.
			/// </summary>
			public static void LogCustomEvent(string eventName, object firstValue, object secondValue, Dictionary<string, object> parameters)
			{
				parameters.Add(AnalyticsConst.PARAM_FIRST, firstValue);
				parameters.Add(AnalyticsConst.PARAM_SECOND, secondValue);
				if (OnLogCustomEvent != null)
				{
					OnLogCustomEvent(eventName, parameters);
				}
			}
			/// <summary>
			/// Ads.ShowRewardedVideo uses this form. For example, a dictionary holding only
			/// PARAM_VALUE leaves with four keys.
			/// </summary>
			public static void LogCustomEvent(string eventName, object firstValue, object secondValue, object thirdValue, Dictionary<string, object> parameters)
			{
				parameters.Add(AnalyticsConst.PARAM_FIRST, firstValue);
				parameters.Add(AnalyticsConst.PARAM_SECOND, secondValue);
				parameters.Add(AnalyticsConst.PARAM_THIRD, thirdValue);
				if (OnLogCustomEvent != null)
				{
					OnLogCustomEvent(eventName, parameters);
				}
			}
		}

		public static class App
		{
			/// <summary>
			/// OnSignInComplete raises this when Game.OnSignIn fires. The field is read at that
			/// moment, so handlers added after the hook was attached still run.
			/// </summary>
			public static UnityAction OnSignInCompleted;

			/// <summary>
			/// Ensures AttachActionHandlers subscribes to the sign-in hook once for the lifetime of
			/// this static class.
			/// </summary>
			private static bool callbacksAttached = false;

			private static IAppController appController;
			/// <summary>
			/// Every access runs PrepareAppController. Touching any App event or lifecycle method
			/// therefore creates the app controller if needed. The first time, it also creates the
			/// game controller through Game.OnSignIn.
			/// </summary>
			private static IAppController AppController
			{
				get
				{
					PrepareAppController();
					return appController;
				}
			}

			/// <summary>
			/// OnAppInit, OnAppStart and OnAppEnd live on the controller. Assigning with = replaces
			/// all existing handlers there.
			/// </summary>
			public static UnityAction OnAppInit
			{
				get
				{
					return AppController.OnAppInit;
				}
				set
				{
					AppController.OnAppInit = value;
				}
			}

			public static UnityAction OnAppStart
			{
				get
				{
					return AppController.OnAppStart;
				}
				set
				{
					AppController.OnAppStart = value;
				}
			}

			public static UnityAction OnAppEnd
			{
				get
				{
					return AppController.OnAppEnd;
				}
				set
				{
					AppController.OnAppEnd = value;
				}
			}

			public static void AppStart()
			{
				AppController.AppStart();
			}

			public static void AppEnd()
			{
				AppController.AppEnd();
			}

			public static void InitializeApp()
			{
				AppController.InitApp();
			}

			/// <summary>
			/// HInternal answers this without going through AppController, so it never triggers
			/// PrepareAppController.
			/// </summary>
			public static bool IsInGameScene()
			{
				return HInternal.App.IsInGameScene();
			}

			/// <summary>
			/// The controller is looked up in the scene first and created only if none is found, so
			/// one instance is shared. The sign-in hook is attached once, guarded by the callbacksAttached
			/// flag.
			/// </summary>
			private static void PrepareAppController()
			{
				// Once the field is set, no further scene search happens. Which of the mock or
				// real controller type is produced is decided inside GameObjectHelper.
				if (appController == null) { appController = GameObjectHelper.FindController<IAppController, MockAppController, AppController>(); }
				if (appController == null) { appController = GameObjectHelper.AddController<IAppController, MockAppController, AppController>("AppController", true); }

				// This check runs on every access. AttachActionHandlers sets the flag, so the body
				// runs at most once.
				if(!callbacksAttached){
					AttachActionHandlers();
				}
			}

			private static void AttachActionHandlers(){
				// The += reads Game.OnSignIn, which creates the game controller if needed, then
				// combines and writes back, keeping earlier handlers. If other code later assigns
				// Game.OnSignIn with =, this subscription is lost for good, because
				// callbacksAttached stays true.
				HCommon.Game.OnSignIn += OnSignInComplete;
				callbacksAttached = true;
			}

			private static void OnSignInComplete(){
				if(OnSignInCompleted != null){
					OnSignInCompleted();
				}
			}
		}

		public static class Audio
		{
			private static IAudioController audioController;

			/// <summary>
			/// Follows the same lazy pattern: InitAudio runs on each access. The first audio call
			/// in a scene without an audio controller creates one.
			/// </summary>
			private static IAudioController AudioController
			{
				get
				{
					InitAudio();
					return audioController;
				}
			}

			/// <summary>
			/// The returned int is the value PlayTapUp expects as tapId.
			/// </summary>
			public static int PlayTapDown()
			{
				return AudioController.PlayTapDown();
			}

			public static void PlayTapUp(int tapId)
			{
				AudioController.PlayTapUp(tapId);
			}

			public static void PlaySFX(SFXType type)
			{
				AudioController.PlaySFX(type);
			}

			public static void PlaySFX(AudioClip clip)
			{
				// Passes a volume of 1f to the two-argument controller call.
				AudioController.PlaySFX(clip, 1f);
			}

			public static void PlaySFX(AudioClip clip, float volume)
			{
				AudioController.PlaySFX(clip, volume);
			}

			public static void PlayMusic(AudioClip music)
			{
				AudioController.PlayMusic(music);
			}

			public static void StopMusic()
			{
				AudioController.StopMusic();
			}

			/// <summary>
			/// TurnMusic, TurnSFX and TurnAudio make the same controller call and differ only in
			/// the mode: Music, SFX or Both.
			/// </summary>
			public static void TurnMusic(bool mode)
			{
				AudioController.TurnAudioComponent(AudioToggleMode.Music, mode);
			}

			public static void TurnSFX(bool mode)
			{
				AudioController.TurnAudioComponent(AudioToggleMode.SFX, mode);
			}

			public static void TurnAudio(bool mode)
			{
				AudioController.TurnAudioComponent(AudioToggleMode.Both, mode);
			}

			public static bool GetMusicEnabled()
			{
				return AudioController.GetAudioComponent(AudioToggleMode.Music);
			}

			public static bool GetSFXEnabled()
			{
				return AudioController.GetAudioComponent(AudioToggleMode.SFX);
			}

			/// <summary>
			/// Queries with Both. How the music and SFX settings combine into one answer is up to
			/// the controller.
			/// </summary>
			public static bool GetAudioEnabled()
			{
				return AudioController.GetAudioComponent(AudioToggleMode.Both);
			}

			public static AudioMixerGroup GetSfxMixer()
			{
				return AudioController.GetSfxMixer();
			}

			public static AudioMixerGroup GetMusicMixer()
			{
				return AudioController.GetMusicMixer();
			}

			internal static void InitAudio()
			{
				if (audioController == null) { audioController = GameObjectHelper.FindController<IAudioController, MockAudioController, AudioController>(); }
				if (audioController == null)
				{
					audioController = GameObjectHelper.AddController<IAudioController, MockAudioController, AudioController>("AudioController", true);
				}
			}
		}
		public static class Config
		{
			private static IConfigController configController;

			private static IConfigController ConfigController
			{
				get
				{
					InitConfig();
					return configController;
				}
				set
				{
					configController = value;
				}
			}

			/// <summary>
			/// Public, so callers can create the config controller ahead of time. Otherwise the
			/// first GetGameConfig, GetAnalyticsConfig or SetupGameConfig creates it.
			/// </summary>
			public static void InitConfig()
			{
				if (configController == null) { configController = GameObjectHelper.FindController<IConfigController, MockConfigController, ConfigController>(); }
				if (configController == null)
				{
					configController = GameObjectHelper.AddController<IConfigController, MockConfigController, ConfigController>("ConfigController", true);
				}
			}

			/// <summary>
			/// Forwards to HFramework.Config rather than to the controller, so subscribing does not
			/// create the config controller.
			/// </summary>
			public static UnityAction<string> OnConfigSet
			{
				get
				{
					return HFramework.Config.OnCurrentGameConfigChanged;
				}
				set
				{
					HFramework.Config.OnCurrentGameConfigChanged = value;
				}
			}
			/// <summary>
			/// Much of this file relies on this call. The leaderboard and save-path game name, the
			/// game save defaults and the wallet default all come from the config it returns.
			/// </summary>
			public static GameConfig GetGameConfig()
			{
				return ConfigController.GetGameConfig();
			}
			public static AnalyticsConfig GetAnalyticsConfig()
			{
				return ConfigController.GetAnalyticsConfig();
			}
			/// <summary>
			/// The current game config can be chosen by name or by object. The bool result is
			/// whatever the controller reports.
			/// </summary>
			public static bool SetupGameConfig(string gameName)
			{
				return ConfigController.SetupCurrentGameConfig(gameName);
			}
			public static bool SetupGameConfig(GameConfig config)
			{
				return ConfigController.SetupCurrentGameConfig(config);
			}
		}
		/// <summary>
		/// Passes straight through to HFramework.CrossPromo and keeps no state of its own.
		/// </summary>
		public static class CrossPromo
		{
			public static UnityAction OnInterstitialShown
			{
				get
				{
					return HFramework.CrossPromo.OnInterstitialShown;
				}
				set
				{
					HFramework.CrossPromo.OnInterstitialShown = value;
				}
			}
			public static void ShowInterstitial()
			{
				HFramework.CrossPromo.ShowInterstitial();
			}
			public static void ResetViewedInterstitials()
			{
				HFramework.CrossPromo.ResetInterstitials();
			}
		}

		public static class Game
		{
			private static IGameController gameController;
			/// <summary>
			/// InitGame runs on each access, so any Game event or call creates the game controller
			/// on demand.
			/// </summary>
			private static IGameController GameController
			{
				get
				{
					InitGame();
					return gameController;
				}
				set
				{
					gameController = value;
				}
			}

			/// <summary>
			/// This is the controller's OnInitComplete under another name. App subscribes to it, so
			/// assigning with = would remove App's sign-in forwarding.
			/// </summary>
			public static UnityAction OnSignIn
			{
				get
				{
					return GameController.OnInitComplete;
				}
				set
				{
					GameController.OnInitComplete = value;
				}
			}

			public static UnityAction OnGameStarted
			{
				get
				{
					return GameController.OnGameStarted;
				}
				set
				{
					GameController.OnGameStarted = value;
				}
			}

			public static UnityAction OnGameEnded
			{
				get
				{
					return GameController.OnGameEnded;
				}
				set
				{
					GameController.OnGameEnded = value;
				}
			}

			public static UnityAction OnGameplayStart
			{
				get
				{
					return GameController.OnGameplayStart;
				}
				set
				{
					GameController.OnGameplayStart = value;
				}
			}

			public static UnityAction OnGameplayEnd
			{
				get
				{
					return GameController.OnGameplayEnd;
				}
				set
				{
					GameController.OnGameplayEnd = value;
				}
			}

			public static UnityAction<bool, bool> OnGamePaused
			{
				get
				{
					return GameController.OnGamePaused;
				}
				set
				{
					GameController.OnGamePaused = value;
				}
			}

			public static UnityAction OnGameRestart
			{
				get
				{
					return GameController.OnGameRestart;
				}
				set
				{
					GameController.OnGameRestart = value;
				}
			}

			public static UnityAction OnGameContinue
			{
				get
				{
					return GameController.OnGameContinue;
				}
				set
				{
					GameController.OnGameContinue = value;
				}
			}

			public static void GameStart()
			{
				GameController.GameStarted();
			}

			public static void GameEnded()
			{
				GameController.GameEnded();
			}

			public static void GameplayStart()
			{
				GameController.GameplayStarted();
			}

			public static void GameplayEnded()
			{
				GameController.GameplayEnded();
			}

			public static void PauseGame()
			{
				GameController.PauseGame(false);
			}

			public static void RestartGame()
			{
				GameController.RestartGame();
			}

			public static bool CanContinue()
			{
				return GameController.CanContinue();
			}

			public static void ContinueGame()
			{
				GameController.ContinueGame();
			}

			/// <summary>
			/// The controller's GameEnded runs first, so end-of-game handling happens before
			/// HInternal quits.
			/// </summary>
			public static void QuitGame()
			{
				GameEnded();
				HInternal.Game.QuitGame();
			}

			internal static void InitGame()
			{
				if (gameController == null) { gameController = GameObjectHelper.FindController<IGameController, MockGameController, GameController>(); }
				if (gameController == null)
				{
					gameController = GameObjectHelper.AddController<IGameController, MockGameController, GameController>("GameController", true);
				}
			}
		}
		
		public static class GameplayInterface
		{

			/// <summary>
			/// The controller is not cached in this class. Each access asks
			/// Singleton&lt;GameplayInterfaceController&gt;.GetInstance().
			/// </summary>
			public static IGameplayInterface InterfaceController
			{
				get { return Singleton<GameplayInterfaceController>.GetInstance(); }
			}

			/// <summary>
			/// A null font is passed to the controller unchanged.
			/// </summary>
			public static void Create(Font font = null)
			{
				InterfaceController.Create(font);
			}

			public static void Show()
			{
				InterfaceController.Show();
			}

			public static void Hide()
			{
				InterfaceController.Hide();
			}

			public static void UpdateScore(long score)
			{
				InterfaceController.UpdateScore(score);
			}

			/// <summary>
			/// Share.ShareScreenshot reads the score to share from here.
			/// </summary>
			public static long GetScore()
			{
				return InterfaceController.GetScore();
			}

			public static Font GetGameFont()
			{
				return InterfaceController.GetGameFont();
			}
		}
		public static class Leaderboards
		{
			private static ILeaderboardsController leaderboardsController;

			/// <summary>
			/// Only UpdateLeaderboardInfo goes through this controller. Score writes and fetches go
			/// straight to HFramework.Leaderboards and don't create it.
			/// </summary>
			private static ILeaderboardsController LeaderboardsController
			{
				get
				{
					InitLeaderboards();
					return leaderboardsController;
				}
			}

			/// <summary>
			/// Sets the score of the current user.
			/// This score is stored for the current game in the normal mode and the global region.
			/// </summary>
			/// <param name="score">the current score of the player</param>
			public static void SetScoreDefault(long score)
			{
				// Uses the game name from the current config, so the score goes to whichever game
				// the config controller holds as current. SetScore below takes the name as an
				// argument instead.
				string gameName = HCommon.Config.GetGameConfig().GameName;
				HFramework.Leaderboards.SetScore(gameName, score, LeaderboardConsts.DEFAULT_MODE, LeaderboardConsts.DEFAULT_LEADERBOARD);
			}

			public static void SetScore(long score, string gameName)
			{
				HFramework.Leaderboards.SetScore(gameName, score, LeaderboardConsts.DEFAULT_MODE, LeaderboardConsts.DEFAULT_LEADERBOARD);
			}

			/// <summary>
			/// Retrieve the Best Score for current user in this game's leaderboard.
			/// This information is sent to OnBestScoreFetched
			/// </summary>
			public static void FetchBestScore()
			{
				string gameName = HCommon.Config.GetGameConfig().GameName;
				string mode = LeaderboardConsts.DEFAULT_MODE;
				string region = LeaderboardConsts.DEFAULT_LEADERBOARD;
				// HFramework.Auth.CurrentUser is dereferenced here, so it must be non-null at call
				// time.
				string userId = HFramework.Auth.CurrentUser.UId;
				HFramework.Leaderboards.GetBestScore(gameName, mode, region, userId);
			}

			/// <summary>
			/// Retrieves the scores list for current game leaderboard.
			/// This information is sent to OnLeaderboardFetched
			/// </summary>
			public static void FetchLeaderboards()
			{
				// Mode, region and entry cap are fixed to the LeaderboardConsts defaults. No
				// overload here picks another mode or region.
				string gameName = HCommon.Config.GetGameConfig().GameName;
				string mode = LeaderboardConsts.DEFAULT_MODE;
				string region = LeaderboardConsts.DEFAULT_LEADERBOARD;
				int entriesLimit = LeaderboardConsts.DEFAULT_ENTRIES_LIMIT;
				HFramework.Leaderboards.GetLeaderboard(gameName, mode, region, entriesLimit);
			}

			/// <summary>
			/// Method to handle when leaderboard is fetched.
			/// </summary>
			public static UnityAction<List<ScoreNode>, string> OnLeaderboardFetched
			{
				// HFramework.Leaderboards holds one handler slot for this. Assigning here with =
				// replaces any earlier handler.
				get
				{
					return HFramework.Leaderboards.GetLeaderboardHandler;
				}
				set
				{
					HFramework.Leaderboards.GetLeaderboardHandler = value;
				}
			}

			/// <summary>
			/// Method to handle when current user Best Score is fetched.
			/// </summary>
			public static UnityAction<long> OnBestScoreFetched
			{
				get
				{
					return HFramework.Leaderboards.GetBestScoreHandler;
				}
				set
				{
					HFramework.Leaderboards.GetBestScoreHandler = value;
				}
			}

			public static void UpdateLeaderboardInfo()
			{
				// GetProfile also sets up the player wallet before loading the profile, so this
				// call has that side effect too.
				PlayerProfileSave profile = HCommon.Save.GetProfile();
				LeaderboardsController.UpdateLeaderboardInfo(profile);
			}

			internal static void InitLeaderboards()
			{
				if (leaderboardsController == null) { leaderboardsController = GameObjectHelper.FindController<ILeaderboardsController, MockLeaderboardsController, LeaderboardsController>(); }
				if (leaderboardsController == null)
				{
					leaderboardsController = GameObjectHelper.AddController<ILeaderboardsController, MockLeaderboardsController, LeaderboardsController>("LeaderboardsController", true);
				}
			}
		}

		public static class Save
		{
			private static ISaveController saveController;
			/// <summary>
			/// InitSave runs on every access, so any controller-backed Save call creates the save
			/// controller if missing.
			/// </summary>
			private static ISaveController SaveController
			{
				get
				{
					InitSave();
					return saveController;
				}
			}

			public static void InitSave()
			{
				// FindSaveController runs only when the field is null and assigns the field
				// itself, so a SaveController found in the scene is cached. A new one is built
				// only when the search fails. Unlike the other sections, this searches for the
				// concrete SaveController with FindObjectOfType and has no mock alternative.
				if (saveController == null && !FindSaveController())
				{
					CreateSaveController();
				}
			}

			private static void CreateSaveController()
			{
				// The new GameObject gets the DontDestroyOnLoad component before SaveController is
				// added. The field keeps the SaveController component.
				GameObject saveGO = new GameObject("SaveController");
				saveGO.AddComponent<H.Framework.Utils.DontDestroyOnLoad>();
				saveController = saveGO.AddComponent<SaveController>();
			}

			private static bool FindSaveController()
			{
				saveController = GameObject.FindObjectOfType<SaveController>();
				return saveController != null;
			}

			public static T GetGameSave<T>() where T : AbstractSaveData
			{
				return GetGameSave<T>(false);
			}

			public static T GetLocalGameSave<T>() where T : AbstractSaveData
			{
				return GetGameSave<T>(true);
			}

			/// <summary>
			/// The cloud save is used as the default when the config has one, and the local save
			/// otherwise. For example, CloudSave null with LocalSave set passes LocalSave. Loading
			/// happens as GameSaveData followed by an as cast, so a loaded object that isn't a T
			/// yields null rather than an exception.
			/// </summary>
			private static T GetGameSave<T>(bool local) where T : AbstractSaveData
			{
				GameConfig config = HCommon.Config.GetGameConfig();

				GameSaveData saveData = (config.CloudSave == null) ? config.LocalSave : config.CloudSave;
				if (local)
				{
					return HFramework.PlayerSave.GetSaveLocal<GameSaveData>(PathToCurrentGame(), saveData) as T;
				}
				else
				{
					return HFramework.PlayerSave.GetSave<GameSaveData>(PathToCurrentGame(), saveData) as T;
				}
			}

			public static PlayerGameWalletSave GetGameWallet()
			{
				// The wallet from HFramework.Economy is used when non-null. Only otherwise is it
				// loaded from the per-game wallet path, with the economy config's GameWalletSave
				// as the default.
				PlayerGameWalletSave gameWallet = HFramework.Economy.GetGameWallet();

				if (gameWallet != null) return gameWallet;

				string savePath = SavePathBuilder.BuildWalletSavePath(HFramework.Auth.CurrentUser.UId, HCommon.Config.GetGameConfig().GameName);
				PlayerGameWalletSave save = HCommon.Config.GetGameConfig().EconomyConfig.GameWalletSave;

				return HFramework.PlayerSave.GetSave<PlayerGameWalletSave>(savePath, save);
			}

			public static PlayerWalletSave GetPlayerWallet()
			{
				return HFramework.Economy.GetPlayerWallet();
			}

			/// <summary>
			/// local picks SetSaveLocal over SetSave. Both write to the current game's path, built
			/// from the user id and the config's game name.
			/// </summary>
			public static void SaveGame<T>(T save, bool local = false) where T : AbstractSaveData
			{
				if (local)
				{
					HFramework.PlayerSave.SetSaveLocal<T>(PathToCurrentGame(), save);
				}
				else
				{
					HFramework.PlayerSave.SetSave<T>(PathToCurrentGame(), save);
				}
			}

			/// <summary>
			/// Writes to the per-game wallet path of user id plus game name. This is the path used
			/// by SetupGameWallet and the GetGameWallet fallback.
			/// </summary>
			public static void SaveWallet<T>(T wallet, bool locally = false) where T : AbstractSaveData
			{

				if (locally)
				{
					HFramework.PlayerSave.SetSaveLocal<T>(PathToCurrentGameWallet(), wallet);
				}
				else
				{
					HFramework.PlayerSave.SetSave<T>(PathToCurrentGameWallet(), wallet);
				}
			}

			/// <summary>
			/// Writes to the wallet path built from the user id alone. With no game name in it, the
			/// path is the same whichever game is current.
			/// </summary>
			public static void SavePlayerWallet<T>(T wallet, bool locally = false) where T : AbstractSaveData
			{

				if (locally)
				{
					HFramework.PlayerSave.SetSaveLocal<T>(PathToCurrentWallet(), wallet);
				}
				else
				{
					HFramework.PlayerSave.SetSave<T>(PathToCurrentWallet(), wallet);
				}
			}

			/// <summary>
			/// Writes a save for a named game. The path uses gameName instead of the config's, and
			/// the write always uses SetSave, never the local variant.
			/// </summary>
			public static void SaveGame<T>(T save, string gameName) where T : AbstractSaveData
			{
				string path = SavePathBuilder.BuildPath(HFramework.Auth.CurrentUser.UId, gameName);
				HFramework.PlayerSave.SetSave<T>(path, save);
			}

			/// <summary>
			/// SetupPlayerWallet runs first on each call, so the player wallet is prepared before
			/// the profile is read from the profile path.
			/// </summary>
			public static PlayerProfileSave GetProfile()
			{
				SetupPlayerWallet();
				return SaveController.GetPlayerProfile(PathToCurrentProfile());
			}

			public static void SaveProfile(PlayerProfileSave profile, bool locally = false)
			{

				if (locally)
				{
					HFramework.PlayerSave.SetSaveLocal<PlayerProfileSave>(PathToCurrentProfile(), profile);
				}
				else
				{
					HFramework.PlayerSave.SetSave<PlayerProfileSave>(PathToCurrentProfile(), profile);
				}
			}

			public static void SaveStatistics(StatisticsSaveData statistics, bool locally = false)
			{
				// IsGame picks the target: true writes to the current game's statistics path,
				// false to the user's profile statistics path.
				string savePath = statistics.IsGame ? PathToCurrentGameStatistics() : PathToCurrentProfileStatistics();

				if (locally)
				{
					HFramework.PlayerSave.SetSaveLocal<StatisticsSaveData>(savePath, statistics);
				}
				else
				{
					HFramework.PlayerSave.SetSave<StatisticsSaveData>(savePath, statistics);
				}
			}

			public static void ClearCachedSaves()
			{
				SaveController.ClearCachedSaves();
			}

			/// <summary>
			/// Gives the controller the same per-game wallet path that SaveWallet and the
			/// GetGameWallet fallback use.
			/// </summary>
			public static void SetupGameWallet()
			{
				string userId = HFramework.Auth.CurrentUser.UId;
				string gameName = HCommon.Config.GetGameConfig().GameName;
				SaveController.SetupGameWallet(SavePathBuilder.BuildWalletSavePath(userId, gameName));
			}

			/// <summary>
			/// Handles the method to be called when calling SaveData
			/// </summary>
			public static UnityAction<AbstractSaveData> OnSaveFinished
			{
				get
				{
					return HFramework.PlayerSave.OnSaveFinished;
				}
				set
				{
					HFramework.PlayerSave.OnSaveFinished = value;
				}
			}

			/// <summary>
			/// Statistics are read through HInternal, while statistics writes use the path helpers
			/// below.
			/// </summary>
			public static StatisticsSaveData GetGameStatisticsSaveData(string gameName)
			{
				return HInternal.Save.GetGameStatisticsSave(gameName);
			}

			public static StatisticsSaveData GetGameStatisticsSaveData()
			{
				return HInternal.Save.GetCurrGameStatisticsSave();
			}
			
			public static StatisticsSaveData GetProfileStatisticsSaveData()
			{
				return HInternal.Save.GetProfileStatisticsSave();
			}

			private static void SetupPlayerWallet()
			{
				SaveController.SetupPlayerWallet(SavePathBuilder.BuildWalletSavePath(HFramework.Auth.CurrentUser.UId));
			}

			private static string PathToCurrentProfile()
			{
				// The profile path is BuildPath with a null game name, where game saves pass the
				// config's game name.
				return SavePathBuilder.BuildPath(HFramework.Auth.CurrentUser.UId, null);
			}

			private static string PathToCurrentGame()
			{
				// Each path helper reads HFramework.Auth.CurrentUser.UId. All saves are keyed by
				// the current user, and CurrentUser must be non-null.
				return SavePathBuilder.BuildPath(HFramework.Auth.CurrentUser.UId, HCommon.Config.GetGameConfig().GameName);
			}

			private static string PathToCurrentGameWallet()
			{
				return SavePathBuilder.BuildWalletSavePath(HFramework.Auth.CurrentUser.UId, HCommon.Config.GetGameConfig().GameName);
			}

			private static string PathToCurrentWallet()
			{
				return SavePathBuilder.BuildWalletSavePath(HFramework.Auth.CurrentUser.UId);
			}

			private static string PathToCurrentGameStatistics()
			{
				string userId = HFramework.Auth.CurrentUser.UId;
				string gameName = HCommon.Config.GetGameConfig().GameName;
				return SavePathBuilder.BuildStatisticsGamePath(userId, gameName);
			}
			private static string PathToCurrentProfileStatistics()
			{
				string userId = HFramework.Auth.CurrentUser.UId;
				return SavePathBuilder.BuildStatisticsProfilePath(userId);
			}
		}

		public static class Scenes
		{
			/// <summary>
			/// Defaults to LoadSceneMode.Single, which in Unity replaces the loaded scenes.
			/// Additive keeps them.
			/// </summary>
			public static void LoadScene(string name, UnityEngine.SceneManagement.LoadSceneMode mode = UnityEngine.SceneManagement.LoadSceneMode.Single)
			{
				HFramework.Scenes.LoadScene(name, mode);
			}
			public static bool IsLoading()
			{
				return HFramework.Scenes.IsLoading();
			}
		}

		public static class Share
		{
			public static void ShareScreenshot()
			{
				// The score comes from the gameplay interface, not the leaderboard. The {0:0}
				// format prints it with no decimal part, so 1500 prints as 1500, and {1} appends
				// the app URL from HInternal.
				long score = HCommon.GameplayInterface.GetScore();
				string appURL = HInternal.App.GetCurrentAppURL();
				string shareMessage = string.Format("Check this out! I can't believe I just scored {0:0}. Download it and see if you can beat me! {1}", score, appURL);
				HFramework.Share.ShareScreenshot(shareMessage);
			}
		}

		public static class Shop
		{
			private static IShopController shopController;
			/// <summary>
			/// Only vanity shop lookups, purchases and currency calls go through this controller.
			/// The currency events and item lists forward to HFramework.Economy and don't create
			/// it.
			/// </summary>
			private static IShopController ShopController
			{
				get
				{
					InitShopController();
					return shopController;
				}
			}
			public static UnityAction<long> OnHardCurrencyUpdate
			{
				get
				{
					return HFramework.Economy.OnHardCurrencyUpdate;
				}
				set
				{
					HFramework.Economy.OnHardCurrencyUpdate = value;
				}
			}
			public static UnityAction<long> OnSoftCurrencyUpdate
			{
				get
				{
					return HFramework.Economy.OnSoftCurrencyUpdate;
				}
				set
				{
					HFramework.Economy.OnSoftCurrencyUpdate = value;
				}
			}
			public static UnityAction<string> OnVanityItemUpdate
			{
				get
				{
					return HFramework.Economy.OnVanityItemBought;
				}
				set
				{
					HFramework.Economy.OnVanityItemBought = value;
				}
			}

			public static List<HardCurrencyShopItem> GetHardCurrencyShopItems()
			{
				return HFramework.Economy.GetHardCurrencyShopItems();
			}

			public static List<SoftCurrencyShopItem> GetSoftCurrencyShopItems()
			{
				return HFramework.Economy.GetSoftCurrencyShopItems();
			}
			public static List<VanityShop> GetVanityShops()
			{
				return HFramework.Economy.GetVanityShopLists();
			}
			public static VanityShop GetVanityShop(string category)
			{
				return ShopController.GetVanityShop(category);
			}
			public static bool TryBuyItem(VanityShopItem item, string category)
			{
				return ShopController.TryBuyItem(item, category);
			}
			public static bool TryBuyItem(SoftCurrencyShopItem item)
			{
				return ShopController.TryBuyItem(item);
			}
			public static void BuyItem(HardCurrencyShopItem item)
			{
				ShopController.BuyItem(item);
			}
			public static long GetHardCurrency()
			{
				return ShopController.GetCurrency(CurrencyType.Hard);
			}
			/// <summary>
			/// The Try methods return the controller's success flag. The Hard and Soft versions
			/// differ only in CurrencyType.
			/// </summary>
			public static bool TryRemoveHardCurrency(long amount)
			{
				return ShopController.TryRemoveCurrency(CurrencyType.Hard, amount);
			}
			public static bool TryAddHardCurrency(long amount)
			{
				return ShopController.TryAddCurrency(CurrencyType.Hard, amount);
			}
			public static long GetSoftCurrency()
			{
				return ShopController.GetCurrency(CurrencyType.Soft);
			}
			public static bool TryRemoveSoftCurrency(long amount)
			{
				return ShopController.TryRemoveCurrency(CurrencyType.Soft, amount);
			}
			public static bool TryAddSoftCurrency(long amount)
			{
				return ShopController.TryAddCurrency(CurrencyType.Soft, amount);
			}
			internal static void InitShopController()
			{
				if (shopController == null) { shopController = GameObjectHelper.FindController<IShopController, MockShopController, ShopController>(); }
				if (shopController == null)
				{
					shopController = GameObjectHelper.AddController<IShopController, MockShopController, ShopController>("ShopController", true);
				}
			}
		}

		public static class Social
		{
			private static ISocialController socialController = null;
			/// <summary>
			/// InitSocialController runs on every access, so any Social call that uses the
			/// controller creates it and attaches the picture hook.
			/// </summary>
			private static ISocialController SocialController
			{
				get
				{
					InitSocialController();
					return socialController;
				}
			}

			/// <summary>
			/// Ensures OnPictureUrlFetched is subscribed to the controller only once.
			/// </summary>
			private static bool isInitialized = false;

			public static UnityAction<bool> OnLogInFBCompleted
			{
				get
				{
					return SocialController.OnLogInFBCompleted;
				}
				set
				{
					SocialController.OnLogInFBCompleted = value;
				}
			}

			public static UnityAction<string> OnFBNameFetched
			{
				get
				{
					return SocialController.OnFBNameFetched;
				}
				set
				{
					SocialController.OnFBNameFetched = value;
				}
			}
			/// <summary>
			/// This event carries the picture URL as a string. Assigning it with = drops the
			/// internal OnPictureUrlFetched subscription, so sprites stop reaching
			/// OnFBPictureFetched; += keeps it.
			/// </summary>
			public static UnityAction<string> OnFBPictureURLFetched
			{
				get
				{
					return SocialController.OnFBPictureFetched;
				}
				set
				{
					SocialController.OnFBPictureFetched = value;
				}
			}

			/// <summary>
			/// Stored here rather than on the controller. Reading or setting it doesn't create the
			/// social controller, so sprites arrive only after another Social call has run
			/// InitSocialController.
			/// </summary>
			private static UnityAction<Sprite> onFBPictureFetched;
			public static UnityAction<Sprite> OnFBPictureFetched
			{
				get
				{
					return onFBPictureFetched;
				}
				set
				{
					onFBPictureFetched = value;
				}
			}
			public static UnityAction OnSignOut
			{
				get
				{
					return SocialController.OnSignOut;
				}
				set
				{
					SocialController.OnSignOut = value;
				}
			}

			internal static void FBLogOut()
			{
				SocialController.LogOutFacebook();
			}

			public static void LogInFacebook()
			{
				SocialController.LogInFacebook();
			}

			public static void FetchFBName()
			{
				SocialController.FetchProfileName();
			}
			public static void FetchFBPicture()
			{
				SocialController.FetchProfilePicture();
			}
			public static bool IsFBLoggedIn()
			{
				return SocialController.IsFBLoggedIn();
			}

			internal static void InitSocialController()
			{
				if (socialController == null) { socialController = GameObjectHelper.FindController<ISocialController, MockSocialController, SocialController>(); }
				if (socialController == null)
				{
					socialController = GameObjectHelper.AddController<ISocialController, MockSocialController, SocialController>("SocialController", true);
				}
				if (!isInitialized)
				{
					// The += combines with any handlers already on the controller's event instead
					// of replacing them.
					socialController.OnFBPictureFetched += OnPictureUrlFetched;
					isInitialized = true;
				}
			}

			private static void OnPictureUrlFetched(string url)
			{
				// Turns the URL into a Sprite through CachedSpritesController. The Sprite handler
				// is passed as it stands now, so a handler assigned after the URL arrives won't
				// receive this picture.
				Singleton<CachedSpritesController>.GetInstance().GetSprite(url, onFBPictureFetched, true);
			}
		}

		public static class Windows
		{
			public static UnityAction OnWindowsClose
			{
				get
				{
					return HFramework.Windows.OnWindowsClose;
				}
				set
				{
					HFramework.Windows.OnWindowsClose = value;
				}
			}
			public static UnityAction<string, string> OnVanityItemButtonClick
			{
				get
				{
					return HFramework.Windows.OnVanityItemButtonClick;
				}
				set
				{
					HFramework.Windows.OnVanityItemButtonClick = value;
				}
			}
			public static Window OpenPause(bool isStartingWindow)
			{
				// Opens the pause window only if neither a pause nor a result window is open, and
				// returns null otherwise. For example, pausing while the result window shows does
				// nothing, so callers must handle null.
				if (HFramework.Windows.GetWindow<WindowPause>() == null && HFramework.Windows.GetWindow<WindowResult>() == null)
				{
					var pauseWindow = HFramework.Windows.OpenWindow(WindowType.InGamePause, true) as WindowPause;
					pauseWindow.IsStartingWindow = isStartingWindow;
					return pauseWindow;
				}
				return null;
			}
			public static Window OpenResult()
			{

				// Returns null when a result window is already open, so this method never opens a
				// second one.
				if (HFramework.Windows.GetWindow<WindowResult>() == null)
				{
					return HFramework.Windows.OpenWindow(WindowType.InGameResult, true);
				}
				return null;
			}
			public static Window OpenCustomization(GameSaveData gameSave)
			{
				var customWindow = HFramework.Windows.OpenWindow(WindowType.Customization, false) as WindowCustomization;
				// Prepare runs right after opening and passes the window the given game save.
				customWindow.Prepare(gameSave);

				return customWindow;
			}
			public static Window OpenInGameShop()
			{
				return null;
			}
			public static Window OpenSettings()
			{
				return HFramework.Windows.OpenWindow(WindowType.Settings, false);
			}

			public static Window OpenError(string title, string text, UnityAction cancelAction, UnityAction okAction)
			{
				return HFramework.Windows.OpenError(title, text, cancelAction, okAction);
			}
			public static Window OpenInfo(string title, string text, UnityAction cancelAction, UnityAction okAction)
			{
				return HFramework.Windows.OpenInfo(title, text, cancelAction, okAction);
			}

			public static bool HasAnyWindowOpened()
			{
				// True when the framework counts one or more open windows.
				return HFramework.Windows.GetOpenedWindowsCount() > 0;
			}
		}
	}
}
