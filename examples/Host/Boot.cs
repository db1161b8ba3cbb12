using System.Collections.Generic;
using H.Common;
using H.Common.Analytics;
using H.Framework.Config;
using H.Framework.Scenes;
using H.Framework.Utils;
using H.Framework.Windows;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The boot scene: the objects that the code finds but never creates, and the scenes that the
    /// code loads by name.
    /// </summary>
    public static class Boot
    {
        public const string BootScene = "Boot";
        public const string StartupScene = "Ski2D";

        static readonly string[] Configs =
        {
            "Configs/GameConfig", "Configs/AnalyticsConfig", "Configs/DatabaseConfig", "Configs/AdsConfig",
            "Configs/GameHubConfig", "Configs/InterstitialConfig", "Configs/HubEconomyConfig"
        };

        public static void Start()
        {
            EngineHost.RegisterScene(StartupScene, BuildStartupScene);
            ExampleScenes.Register();
            EngineHost.Boot(BootScene, BuildBootScene);
        }

        static void BuildStartupScene()
        {
            HubScene.Build();
            SkiScene.Build();
        }

        static void BuildBootScene()
        {
            // The app object: kept across scenes by its DontDestroyOnLoad component.
            GameObject app = Obj("App", null, typeof(DontDestroyOnLoad));
            app.AddComponent<FrameworkInit>();
            app.AddComponent<StartupSceneLoader>();

            var configs = new List<AbstractConfig>();
            foreach (string path in Configs) configs.Add(Resources.Load<AbstractConfig>(path));
            Add<ConfigModule>(Obj("ConfigModule", app.transform), "configs", configs);

            Obj("EventSystem", app.transform, typeof(EventSystem), typeof(StandaloneInputModule));

            GameObject canvas = UI("WindowsCanvas", app.transform, typeof(Canvas));
            canvas.AddComponent<WindowService>();
            Add<WindowPrefabs>(canvas, "sharedWindowPrefabs", HubWindows.BuildPrefabs());

            GameObject fade = UI("SceneFade", app.transform, typeof(CanvasGroup));
            UI("FadeImage", fade.transform, typeof(Image));
            fade.AddComponent<SceneFade>();

            // The hub's analytics controller lives in the boot scene only; each game scene has its own.
            Obj("HubAnalytics", null, typeof(HubAnalyticsController));
        }
    }
}
