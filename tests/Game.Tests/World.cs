using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// One booted game for the whole run, as the host boots it: the engine and the game's static
    /// facades live once a process, like the Unity player's. Tests take actions on it in turn.
    /// </summary>
    public class World
    {
        public World()
        {
            string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
            Host.Boot.Start();
            EngineHost.Run(3f);
            LaunchUser = H.Framework.HFramework.Auth.CurrentUser.UId;
            Rest();
        }

        /// <summary>The user signed in at the launch.</summary>
        public string LaunchUser { get; }

        /// <summary>
        /// The state every test starts from and leaves behind: the game scene loaded fresh, no window
        /// open (its starting pause put away), the run not started.
        /// </summary>
        public void Rest()
        {
            Do("load Ski2D");
            EngineHost.OnMainThread(H.Framework.HFramework.Windows.HideAll);
            Do("wait 1");
        }

        public void Do(string action) => Host.Program.Perform(action);
        public GameObject Find(string name) => Host.Program.Find(name);
    }

    [CollectionDefinition("World")]
    public class WorldCollection : ICollectionFixture<World> { }
}
