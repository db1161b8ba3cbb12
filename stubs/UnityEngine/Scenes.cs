// Stand-in for Unity's engine: UnityEngine.SceneManagement. The host registers a builder for each scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public partial struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static partial class SceneManager
    {
        static readonly List<(string name, Action builder)> scenes = new List<(string, Action)>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        static Scene active = new Scene { name = "", buildIndex = -1 };

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue(sceneName, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue(sceneName, mode);
        public static AsyncOperation LoadSceneAsync(int buildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Queue(NameOf(buildIndex), mode);

        static string NameOf(int index) => index >= 0 && index < scenes.Count ? scenes[index].name : "#" + index;

        static AsyncOperation Queue(string sceneName, LoadSceneMode mode)
        {
            if (!scenes.Any(s => s.name == sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            // Progress is 0.9 from the start. In Unity this is the point where an async load waits
            // for allowSceneActivation. Here there is no gradual loading before it, and
            // ProcessLoads activates the scene all at once.
            var op = new AsyncOperation { progress = 0.9f };
            pending.Add((sceneName, mode, op));
            return op;
        }

        internal static void Register(string name, Action builder)
        {
            scenes.RemoveAll(s => s.name == name);
            scenes.Add((name, builder));
        }

        internal static void ProcessLoads()
        {
            foreach (var load in pending.ToArray())
            {
                if (!load.op.allowSceneActivation) continue;
                pending.Remove(load);
                int index = scenes.FindIndex(s => s.name == load.name);
                if (load.mode == LoadSceneMode.Single)
                {
                    foreach (GameObject go in EngineHost.LiveObjects())
                        if (go.transform.parent == null && !go.keptOnLoad) EngineHost.DestroyNow(go);
                    active = new Scene { name = load.name, buildIndex = index };
                    Time.timeSinceLevelLoad = 0;
                }
                Console.WriteLine("Scene loaded: " + load.name + (load.mode == LoadSceneMode.Additive ? " (additive)" : ""));
                EngineHost.Build(scenes[index].builder);
                load.op.Complete();
                sceneLoaded?.Invoke(new Scene { name = load.name, buildIndex = index }, load.mode);
            }
        }

        internal static void SetActive(string name) => active = new Scene { name = name, buildIndex = scenes.FindIndex(s => s.name == name) };
    }
}
