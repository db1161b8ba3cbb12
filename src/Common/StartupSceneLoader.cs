/*
 * Delays app start until the startup scene named in the game config has loaded: on app init it
 * requests that scene, and on the next scene-loaded event it calls AppStart and removes itself.
 * Each handler unsubscribes itself, so the sequence runs once.
 */
using UnityEngine;
using H.Framework.Config;
using H.Framework;

namespace H.Common {
    public class StartupSceneLoader : MonoBehaviour {
        private void Awake() {
            HCommon.App.OnAppInit += OnAppInit;
        }

        private void OnAppInit() {
            HCommon.App.OnAppInit -= OnAppInit;
            GameConfig conf = HCommon.Config.GetGameConfig();
            HFramework.Scenes.OnSceneLoaded += OnStartupSceneLoaded;
            HFramework.Scenes.LoadScene(conf.StartupSceneName);
        }

        private void OnStartupSceneLoaded(string sceneName) {
            HFramework.Scenes.OnSceneLoaded -= OnStartupSceneLoaded;
            HCommon.App.AppStart();
            Destroy(this);
        }
    }
}
