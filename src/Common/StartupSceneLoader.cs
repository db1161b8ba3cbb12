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
            HFramework.Scenes.LoadScene(conf.StartupSceneName);
            Destroy(this);
        }
    }
}
