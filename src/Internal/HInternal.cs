/*
 * Static entry point that groups game-facing calls into nested classes. These cover store URLs,
 * the current avatar, configs, quitting, save data, scenes and windows. Most members forward to
 * HFramework, HCommon or the AvatarsController. Save paths are built from the signed-in user's
 * UId. Avatar changes go through the saved profile first and only then notify the change callback
 * held on the controller.
 */
using H.Common;
using H.Common.Analytics;
using H.Common.Utils;
using H.Framework;
using H.Framework.Config;
using H.Framework.Utils;
using H.Framework.Windows;
using H.Internal.App;
using H.Internal.Avatars;
using H.Internal.CrossPromo;
using H.Internal.Save;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace H.Internal
{
	public static class HInternal
	{
		public static class App
		{
			public static string GetCurrentAppURL()
			{
				return GetAppURL(Application.identifier);
			}

			public static string GetAppURL(string bundleIdentifier)
			{
				// Builds the store link for the given bundle identifier; GetCurrentAppURL passes
				// this app's own identifier.
				return StoreURL.GetStoreURL(bundleIdentifier);
			}


			public static bool IsInGameScene()
			{
				// Returns true regardless of the scene that is loaded.
				return true;
			}
		}

		public static class Avatars
		{
			private static AvatarsController avatarController;

			/// <summary>
			/// Each access passes the cached field by reference to HUtils.GetComponent, which
			/// supplies the controller instance.
			/// </summary>
			private static AvatarsController AvatarController => HUtils.GetComponent(ref avatarController);

			/// <summary>
			/// The delegate lives on the controller, so `+=` here reads it, combines it with the
			/// new handler and writes it back there.
			/// </summary>
			public static UnityAction<Sprite, bool> OnChangeCurrentAvatar
			{
				get => AvatarController.OnChangeCurrentAvatar;
				set => AvatarController.OnChangeCurrentAvatar = value;
			}

			public static Sprite GetSprite(string url, out bool isBuiltIn, bool isCurrentPlayer)
			{
				return AvatarController.GetSprite(url, out isBuiltIn, isCurrentPlayer);
			}

			public static Sprite GetLocalSprite(int id, bool isCurrentPlayer)
			{
				return AvatarController.GetLocalSprite(id, isCurrentPlayer);
			}

			public static Sprite GetDefaultSprite()
			{
				return AvatarController.GetDefaultSprite();
			}

			public static string GetCurrentAvatarUrl()
			{
				var playerProfileSave = HCommon.Save.GetProfile();
				return playerProfileSave.avatarUrl;
			}

			/// <summary>
			/// Passes isCurrentPlayer as true, so an out-of-range built-in id is replaced by a
			/// random one and saved.
			/// </summary>
			public static Sprite GetCurrentAvatarSprite(out bool isBuiltIn)
			{
				var currentAvatarUrl = GetCurrentAvatarUrl();
				return AvatarController.GetSprite(currentAvatarUrl, out isBuiltIn, true);
			}

			/// <summary>
			/// The profile is saved before the sprite is resolved, so listeners that read the
			/// current avatar URL already see the new value.
			/// </summary>
			public static void SetCurrentAvatar(string url, bool forceChange = false)
			{
				var playerProfileSave = HCommon.Save.GetProfile();
				// Setting the same URL again does nothing unless forceChange is set.
				if (!forceChange && playerProfileSave.avatarUrl == url)
				{
					return;
				}

				playerProfileSave.ChangeAvatarUrl(url);
				HCommon.Save.SaveProfile(playerProfileSave);

				var isBuiltIn = false;
				var newSprite = AvatarController.GetSprite(url, out isBuiltIn, true);
				if (OnChangeCurrentAvatar != null)
				{
					OnChangeCurrentAvatar(newSprite, isBuiltIn);
				}
			}

			public static int GetAvatarsCount()
			{
				return AvatarController.LocalAvatarCount;
			}

			public static string GetCurrentFacebookAvatarUrl()
			{
				return AvatarController.GetCurrentFacebookAvatarUrl();
			}
		}

		public static class Config
		{
			public static string GetRandomNickname()
			{
				// Loads the config from Resources on every call and returns an empty string when
				// the asset is missing.
				var config = Resources.Load<NicknamesConfig>("Nicknames/NicknamesConfig");
				if (config == null)
				{
					return string.Empty;
				}

				return config.GetRandomNickname();
			}

			public static GameHubConfig GetHubConfig()
			{
				return HFramework.Config.GetConfig<GameHubConfig>();
			}
		}

		public static class Game
		{
			public static void QuitGame() {
                // Restores normal time scale before asking the application to quit.
                Time.timeScale = 1.0f;
                Application.Quit();
			}
		}

		public static class Save
		{
			/// <summary>
			/// Empty when no user is signed in.
			/// </summary>
			public static string UID => HFramework.Auth.CurrentUser != null
				? HFramework.Auth.CurrentUser.UId
				: string.Empty;

			public static SystemSettingsSave GetSystemSettings()
			{
				// Reads the signed-in user's UId directly, so a user must be signed in; system
				// settings come from the local store, and a new instance is the default.
				var path = SettingsSavePathBuilder.BuildSystemSettingsPath(HFramework.Auth.CurrentUser.UId);
				return HFramework.PlayerSave.GetSaveLocal<SystemSettingsSave>(path, ScriptableObject.CreateInstance<SystemSettingsSave>());
			}

			/// <summary>
			/// Passing true for locally writes only to the local store; otherwise the regular save
			/// is used.
			/// </summary>
			public static void SaveSystemSettings(SystemSettingsSave saveData, bool locally = false)
			{
				var path = SettingsSavePathBuilder.BuildSystemSettingsPath(HFramework.Auth.CurrentUser.UId);
				if (locally)
				{
					HFramework.PlayerSave.SetSaveLocal(path, saveData);
				}
				else
				{
					HFramework.PlayerSave.SetSave(path, saveData);
				}
			}

			public static RemindersSettingsSave GetRemindersSettings()
			{
				// Unlike system settings, reminder settings are read through the regular save
				// rather than the local one.
				var path = SettingsSavePathBuilder.BuildRemindersSettingsPath(HFramework.Auth.CurrentUser.UId);
				return HFramework.PlayerSave.GetSave<RemindersSettingsSave>(path, ScriptableObject.CreateInstance<RemindersSettingsSave>());
			}

			public static void SaveRemindersSettings(RemindersSettingsSave saveData, bool locally = false)
			{
				var path = SettingsSavePathBuilder.BuildRemindersSettingsPath(HFramework.Auth.CurrentUser.UId);
				if (locally)
				{
					HFramework.PlayerSave.SetSaveLocal(path, saveData);
				}
				else
				{
					HFramework.PlayerSave.SetSave(path, saveData);
				}
			}

			public static HubTutorialSettingsSave GetHubTutorialSettings()
			{
				var path = SettingsSavePathBuilder.BuildHubTutorialSettingsPath(HFramework.Auth.CurrentUser.UId);
				return HFramework.PlayerSave.GetSave<HubTutorialSettingsSave>(path, ScriptableObject.CreateInstance<HubTutorialSettingsSave>());
			}

			public static void SaveHubTutorialSettings(HubTutorialSettingsSave saveData)
			{
				var path = SettingsSavePathBuilder.BuildHubTutorialSettingsPath(HFramework.Auth.CurrentUser.UId);
				HFramework.PlayerSave.SetSave(path, saveData);
			}

			/// <summary>
			/// With no signed-in user the prototype itself is returned; otherwise it serves as the
			/// default for the path built from the UId and game name.
			/// </summary>
			public static T GetSave<T>(string gameName, T prototype) where T : AbstractSaveData
			{
				if (HFramework.Auth.CurrentUser == null)
				{
					return prototype;
				}

				var path = Framework.PlayerSave.SavePathBuilder.BuildPath(HFramework.Auth.CurrentUser.UId, gameName);
				return HFramework.PlayerSave.GetSave(path, prototype);
			}
			
			/// <summary>
			/// Same as GetSave but reads from the local store.
			/// </summary>
			public static T GetLocalSave<T>(string gameName, T prototype) where T : AbstractSaveData
			{
				if (HFramework.Auth.CurrentUser == null)
				{
					return prototype;
				}

				var path = Framework.PlayerSave.SavePathBuilder.BuildPath(HFramework.Auth.CurrentUser.UId, gameName);
				return HFramework.PlayerSave.GetSaveLocal(path, prototype);
			}

			public static StatisticsSaveData GetProfileStatisticsSave()
			{
				// Profile statistics default to the offline ID type, and that default is returned
				// as is when nobody is signed in.
				var statisticsSaveData = ScriptableObject.CreateInstance<StatisticsSaveData>();
				statisticsSaveData.IDType = AnalyticsConst.VALUE_OFFLINE_ID;
				if (HFramework.Auth.CurrentUser == null)
				{
					return statisticsSaveData;
				}

				var path = Framework.PlayerSave.SavePathBuilder.BuildStatisticsProfilePath(HFramework.Auth.CurrentUser.UId);
				return HFramework.PlayerSave.GetSave(path, statisticsSaveData);
			}

			public static StatisticsSaveData GetCurrGameStatisticsSave()
			{
				// Game statistics are flagged as game data; this variant takes the game name from
				// the current game config.
				var statisticsSaveData = ScriptableObject.CreateInstance<StatisticsSaveData>();
				statisticsSaveData.IsGame = true;
				if (HFramework.Auth.CurrentUser == null)
				{
					return statisticsSaveData;
				}

				var path = Framework.PlayerSave.SavePathBuilder.BuildStatisticsGamePath(HFramework.Auth.CurrentUser.UId, HCommon.Config.GetGameConfig().GameName);
				return HFramework.PlayerSave.GetSave(path, statisticsSaveData);
			}

			public static StatisticsSaveData GetGameStatisticsSave(string gameName)
			{
				var statisticsSaveData = ScriptableObject.CreateInstance<StatisticsSaveData>();
				statisticsSaveData.IsGame = true;
				if (HFramework.Auth.CurrentUser == null)
				{
					return statisticsSaveData;
				}

				var path = Framework.PlayerSave.SavePathBuilder.BuildStatisticsGamePath(HFramework.Auth.CurrentUser.UId, gameName);
				return HFramework.PlayerSave.GetSave(path, statisticsSaveData);
			}
		}

		public static class Scenes
		{
			/// <summary>
			/// These properties forward straight to the framework scene callbacks.
			/// </summary>
			public static UnityAction<string> OnLoadScene { get => HFramework.Scenes.OnLoadScene; set => HFramework.Scenes.OnLoadScene = value; }
			public static UnityAction<string> OnSceneLoaded { get => HFramework.Scenes.OnSceneLoaded; set => HFramework.Scenes.OnSceneLoaded = value; }

			public static void OpenGameScene()
			{
				var gameConfig = HCommon.Config.GetGameConfig();
				// Loads the startup scene from the game config and only logs an error when its
				// name is empty.
				var gameSceneName = gameConfig.StartupSceneName;
				if (!string.IsNullOrEmpty(gameSceneName))
				{
					HFramework.Scenes.LoadScene(gameSceneName);
				}
				else
				{
					Debug.LogError("Game scene name is empty");
				}
			}

			public static string GetCurrentSceneName()
			{
				return HFramework.Scenes.GetCurrentSceneName();
			}
		}

		public static class Windows
		{
			public static Window OpenGameList()
			{
				return HFramework.Windows.OpenWindow(WindowType.GameList);
			}

			public static Window OpenCreatePlayer()
			{
				return HFramework.Windows.OpenWindow(WindowType.CreatePlayer);
			}

			public static Window OpenLeaderboards()
			{
				return HFramework.Windows.OpenWindow(WindowType.Leaderboards);
			}

			public static Window OpenAvatars()
			{
				return HFramework.Windows.OpenWindow(WindowType.Avatars);
			}

			public static Window OpenFacebookLogin()
			{
				return HFramework.Windows.OpenWindow(WindowType.FacebookLogin);
			}

			public static Window OpenProfile()
			{
				// Logs a profile-opened analytics event before opening the window.
				HCommon.Analytics.LogCustomEvent(AnalyticsEventConst.PROFILE_OPENED, AnalyticsConst.VALUE_MENU, AnalyticsConst.VALUE_OPTIONS, AnalyticsConst.VALUE_PROFILE);
				return HFramework.Windows.OpenWindow(WindowType.Profile);
			}

			public static Window OpenHardCurrencyShop()
			{
			    return null;
			}

			public static Window OpenAbout()
			{
				return HFramework.Windows.OpenWindow(WindowType.About);
			}

			public static Window SwapWindows(Window windowToHide, WindowType windowToShow)
			{
				return HFramework.Windows.SwapWindows(windowToHide, windowToShow);
			}

			public static void AddListenerOnMovingForeground(UnityAction action, GameObject gameObject)
			{
				// Finds the nearest Window on this object or its parents; with none found the
				// listener is silently not added.
				var window = GetParentWindow(gameObject);
				if (window != null)
				{
					window.OnMovingToForeground += action;
				}
			}

			/// <summary>
			/// Needs the same action and an object under the same window as the matching Add call
			/// for the handler to be removed.
			/// </summary>
			public static void RemoveListenerOnMovingForeground(UnityAction action, GameObject gameObject)
			{
				var window = GetParentWindow(gameObject);
				if (window != null)
				{
					window.OnMovingToForeground -= action;
				}
			}

			public static void AddListenerOnMovingBackground(UnityAction action, GameObject gameObject)
			{
				var window = GetParentWindow(gameObject);
				if (window != null)
				{
					window.OnMovingToBackground += action;
				}
			}

			public static void RemoveListenerOnMovingBackground(UnityAction action, GameObject gameObject)
			{
				var window = GetParentWindow(gameObject);
				if (window != null)
				{
					window.OnMovingToBackground -= action;
				}
			}

			public static void SendOnVanityItemButtonClickEvent(string category, string itemId)
			{
				// The click event is only raised when something has subscribed to it.
				if (HFramework.Windows.OnVanityItemButtonClick != null)
				{
					HFramework.Windows.OnVanityItemButtonClick(category, itemId);
				}
			}

			/// <summary>
			/// GetComponentInParent also checks the object itself before its parents.
			/// </summary>
			private static Window GetParentWindow(GameObject gameObject)
			{
				return gameObject.GetComponentInParent<Window>();
			}

			public static Window GetWindow<T>() where T : Window
			{
				return HFramework.Windows.GetWindow<T>();
			}

		    public static int GetWindowsCount()
		    {
		        // Counts the windows the framework currently has open.
		        return HFramework.Windows.GetOpenedWindowsCount();
		    }

            public static Window GetTopWindow() {
                return HFramework.Windows.GetTopWindow();
            }

			public static void ShowInterstitialWindow (Sprite image, string deepLink, float closeButtonDelay) 
			{
				// Opens the interstitial window, then passes it the image, deep link and close
				// button delay.
				var windowInterstitial = HFramework.Windows.OpenWindow (WindowType.Interstitial) as WindowInterstitial;
				windowInterstitial.PrepareInterstitial (image, deepLink, closeButtonDelay);
			}
		}
	}
}
