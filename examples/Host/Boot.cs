using System.Collections.Generic;
using H.Common;
using H.Common.Analytics;
using H.Framework.Audio;
using H.Framework.Config;
using H.Internal.Avatars;
using H.Framework.Scenes;
using H.Framework.Utils;
using H.Framework.Windows;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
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

        // The project's audio mixer asset, with the groups that the scenes' sources play through.
        public static readonly AudioMixer Mixer = new AudioMixer { name = "MainMixer" };
        public static readonly AudioMixerGroup MusicGroup = new AudioMixerGroup(Mixer, "Music"), SfxGroup = new AudioMixerGroup(Mixer, "SFX");

        /// <summary>Boots the game; with a scene's name, opens that scene alone instead (an example scene, as Unity opens one).</summary>
        public static void Start(string scene = null)
        {
            EngineHost.RegisterScene(StartupScene, BuildStartupScene);
            ExampleScenes.Register();
            if (scene == null) EngineHost.Boot(BootScene, BuildBootScene);
            else SceneManager.LoadScene(scene);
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

            BuildAudio(app.transform);

            // The built-in avatars (ids "0".."7") and the default one.
            var avatars = new List<Sprite>();
            for (int i = 0; i < 8; i++) avatars.Add(new Sprite { name = "Avatar" + i });
            Add<AvatarsController>(Obj("AvatarsController", app.transform), "defaultAvatar", new Sprite { name = "DefaultAvatar" },
                "localAvatars", avatars, "singleMaterial", new Material { name = "AvatarMaterial" });
        }

        /// <summary>
        /// The audio objects: the framework's AudioService with its mixer groups, snapshots and
        /// source prefabs, and the AudioController with its sounds (blank clips).
        /// </summary>
        static void BuildAudio(Transform app)
        {
            AudioSource musicSource = EngineHost.Prefab("MusicSource").AddComponent<AudioSource>();
            musicSource.loop = true;
            musicSource.outputAudioMixerGroup = MusicGroup;
            AudioSource sfxSource = EngineHost.Prefab("SfxSource").AddComponent<AudioSource>();
            sfxSource.outputAudioMixerGroup = SfxGroup;
            GameObject audio = Obj("Audio", app);
            // The service's class is internal to the framework; the scene refers to it by its script.
            var service = audio.AddComponent(typeof(AudioModule).Assembly.GetType("H.Framework.Audio.AudioService"));
            Set(service, "sfxMixer", SfxGroup, "musicMixer", MusicGroup,
                "both", new AudioMixerSnapshot(Mixer, "Both"), "sfx", new AudioMixerSnapshot(Mixer, "SfxOnly"),
                "music", new AudioMixerSnapshot(Mixer, "MusicOnly"), "none", new AudioMixerSnapshot(Mixer, "None"),
                "musicSourcePrefab", musicSource, "sfxSourcePrefab", sfxSource);
            audio.AddComponent<AudioModule>();

            var sounds = new List<AudioController.SFXInfo>();
            foreach (SFXType type in System.Enum.GetValues(typeof(SFXType)))
                sounds.Add(new AudioController.SFXInfo { type = type, clip = new AudioClip { name = type.ToString() }, volume = 1f });
            var tap = new AudioController.TapSounds
            {
                downSound = new AudioController.SFXInfo { type = SFXType.Tap, clip = new AudioClip { name = "TapDown" }, volume = 1f },
                upSound = new AudioController.SFXInfo { type = SFXType.Tap, clip = new AudioClip { name = "TapUp" }, volume = 1f }
            };
            Add<AudioController>(Obj("AudioController", app), "sfxClips", sounds, "tapSounds", new List<AudioController.TapSounds> { tap });
        }
    }
}
