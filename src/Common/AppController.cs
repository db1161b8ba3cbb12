/*
 * Bootstraps the common modules and handles the Escape key. InitApp runs only once: it initialises
 * device data, then the framework modules, then the common modules, subscribes to config changes
 * and finally fires onAppInit; any later call returns at once. On each LateUpdate where Escape is
 * released, it first tries to hide a closeable top window. Only if nothing was hidden does it open
 * a quit dialog, and then only if no info window is already open. Confirming quits the game in a
 * game scene; otherwise it ends the app, logs the choice and quits after half a second.
 */
using H.Common.Analytics;
using H.Framework;
using H.Framework.Windows;
using H.Internal;
using H.Internal.Windows;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace H.Common
{
    /// <summary>
    /// Common API initiliazation script. It is needed for initialization of static gameobjects. Should be put on gameobject as component.
    /// </summary>
    public class AppController : MonoBehaviour, IAppController
    {
        /// <summary>
        /// {0} is filled with GAME in a game scene and APP otherwise, for example ARE YOU SURE TO
        /// EXIT THE GAME?
        /// </summary>
        private const string QUIT_PATTERN = "ARE YOU SURE TO EXIT THE {0}?";
        
        /// <summary>
        /// Guards InitApp so that repeated calls do nothing and the config subscription is added
        /// only once.
        /// </summary>
        private bool appInitialized;

        /// <summary>
        /// Called on app enter
        /// </summary>
        private UnityAction onAppStart;

        /// <summary>
        /// Called on app exit
        /// </summary>
        private UnityAction onAppEnd;

        /// <summary>
        /// Called on common API initialization
        /// </summary>
        private UnityAction onAppInit;

        /// <summary>
        /// These setters replace the whole delegate, so assigning with = instead of += drops every
        /// earlier subscriber.
        /// </summary>
        public UnityAction OnAppStart
        {
            get { return onAppStart; }
            set { onAppStart = value; }
        }

        public UnityAction OnAppEnd
        {
            get { return onAppEnd; }
            set { onAppEnd = value; }
        }

        public UnityAction OnAppInit
        {
            get { return onAppInit; }
            set { onAppInit = value; }
        }

        private void LateUpdate()
        {
            // Because the condition short-circuits, the quit dialog is considered only when
            // TryCloseTopWindow returns false. One key release therefore closes at most one window
            // or opens the dialog, never both.
            if (Input.GetKeyUp(KeyCode.Escape) && !TryCloseTopWindow())
            {
                TryOpenQuitGameWindow();
            }
        }

        private bool TryCloseTopWindow()
        {
            Window topWindow = HInternal.Windows.GetTopWindow();
            
            if (topWindow == null)
            {
                return false;
            }

            // A top window without CloseableWindow, or one whose CanCloseWindow returns false, is
            // left open and the call returns false.
            var closeableWindow = topWindow.GetComponent<CloseableWindow>();
            
            if (closeableWindow != null && closeableWindow.CanCloseWindow())
            {
                topWindow.Hide();
                return true;
            }
            
            return false;
        }

        private bool TryOpenQuitGameWindow()
        {
            // Any open WindowInfo blocks the dialog. The return value reports whether the dialog
            // was opened, but LateUpdate ignores it.
            if (HFramework.Windows.GetWindow<WindowInfo>() == null)
            {
                HCommon.Analytics.LogCustomEvent(AnalyticsEventConst.GAME_EXIT_DISPLAYED, AnalyticsConst.VALUE_MENU, AnalyticsConst.VALUE_EXIT);

                HCommon.Windows.OpenInfo("QUIT", string.Format(QUIT_PATTERN, HCommon.App.IsInGameScene()? "GAME":"APP"), ExitWindow, QuitGame);

                return true;
            }

            return false;
        }

        private void ExitWindow()
        {
            HCommon.Analytics.LogCustomEvent(AnalyticsEventConst.GAME_EXIT_NO, AnalyticsConst.VALUE_MENU, AnalyticsConst.VALUE_EXIT);
        }

        private void QuitGame()
        {
            // In a game scene only the game is quit, and the application keeps running.
            if (HCommon.App.IsInGameScene())
            {
                HCommon.Analytics.LogCustomEvent(AnalyticsEventConst.GAME_EXIT_YES, AnalyticsConst.VALUE_MENU, AnalyticsConst.VALUE_EXIT);
                HCommon.Game.QuitGame();
            }
            else
            {
                // AppEnd runs before the log call and before the delayed quit, so onAppEnd
                // handlers execute while the app is still running.
                AppEnd();
                HCommon.Analytics.LogCustomEvent(AnalyticsEventConst.GAME_EXIT_YES, AnalyticsConst.VALUE_MENU, AnalyticsConst.VALUE_EXIT);
                StartCoroutine(QuitApp());
            }
        }

        private IEnumerator QuitApp()
        {
            // The 0.5 s delay is real time, so the app quits even when timeScale is 0.
            yield return new WaitForSecondsRealtime(0.5f);
            Application.Quit();
        }

        public void AppEnd()
        {
            Debug.LogFormat("CommonAPI: AppController: AppEND called");
            if(onAppEnd!=null)
                onAppEnd();
        }

        public void AppStart()
        {
            Debug.LogFormat("CommonAPI: AppController: AppStart called");
            
            if(onAppStart!=null)
                onAppStart();
        }
    
        public void InitApp()
        {
            Debug.LogFormat("CommonAPI: AppController: INITApp called");
            if (appInitialized)
            {
                return;
            }
            InitDeviceHelper();
            InitFrameworkModules();
            InitCommonModules();

            HCommon.Config.OnConfigSet += OnConfigSet;

            appInitialized = true;
            
            // onAppInit fires after appInitialized has been set, so a handler that calls InitApp
            // again returns immediately.
            if(onAppInit!=null)
                onAppInit();
        }

        private void OnConfigSet(string configName)
        {
            // Every config change resets the time scale to 1, which undoes any pause that had set
            // it to 0.
            Time.timeScale = 1;
        }

        private void InitDeviceHelper()
        {
            DeviceDataHelper.DeviceID = SystemInfo.deviceUniqueIdentifier;
            DeviceDataHelper.ApplicationIdentifier = Application.identifier;
        }
    
        private void InitCommonModules()
        {
            HCommon.Game.InitGame();
            HCommon.Audio.InitAudio();
            HCommon.Social.InitSocialController();
        }

        private void InitFrameworkModules()
        {
            
            HFramework.Economy.Init();
            HFramework.Database.Initialize();
            HCommon.Config.InitConfig();
            HFramework.Auth.InitAuth();
            HFramework.Leaderboards.InitLeaderboards();
            HFramework.PlayerSave.InitSaveModule();
        }
    }
}
