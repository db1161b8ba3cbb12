/*
 * Drives the hub's shared services on the booted world: game and remote config, nicknames, cloud
 * saves, launch statistics, analytics, hub analytics controllers and the cross-promo interstitial.
 * Work that the game does on the player loop goes through EngineHost.OnMainThread, and world.Do
 * steps ("wait", "load", "tap") let the world run between an action and its check. Tests that read
 * what a service prints point Console.Out at a StringWriter and put the old writer back in a
 * finally block. Tests that load their own scene hand the world back with world.Rest. Cloud save
 * paths get a fresh Guid each run so data from other runs never enters a merge.
 */
using System;
using System.IO;
using Firebase.Database;
using Firebase.RemoteConfig;
using H.Common;
using H.Common.Analytics;
using H.Framework;
using H.Framework.Config;
using H.Framework.CrossPromo;
using H.Internal;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Configs, nicknames, saves, analytics and sharing, through the facades on the booted world.</summary>
    [Collection("World")]
    public class AppTests
    {
        /// <summary>
        /// Every class in the "World" collection gets this same fixture, so all of them share one
        /// booted world and its state; any change a test makes stays for the next one unless the
        /// test undoes it.
        /// </summary>
        readonly World world;
        public AppTests(World world) { this.world = world; }

        [Fact]
        public void SettingUpTheGameConfigResumesGameTime()
        {
            // Setting time to zero first means a timeScale of 1 afterwards can only have come from
            // SetupGameConfig.
            Time.timeScale = 0f;
            // SetupGameConfig returns true only when a config of that name exists.
            Assert.True(HCommon.Config.SetupGameConfig("Ski2D"));
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("Ski2D", HCommon.Config.GetGameConfig().GameName);
            // The analytics project name is the lower-case game name: "Ski2D" gives "ski2d".
            Assert.Equal("ski2d", HCommon.Config.GetAnalyticsConfig().HbiConfig.ProjectName);
        }

        [Fact]
        public void SettingUpAnUnknownGameKeepsTheCurrentConfig()
        {
            // An unknown name returns false and leaves the current config in place. The check
            // below therefore expects Ski2D to be the game already set up.
            Assert.False(HCommon.Config.SetupGameConfig("NoSuchGame"));
            Assert.Equal("Ski2D", HCommon.Config.GetGameConfig().GameName);
        }

        [Fact]
        public void AValueSetOnTheServerOverwritesTheInterstitialConfig()
        {
            // The fetch below takes its values from this JSON file in the persistent data path,
            // which is why writing it sets the server value.
            string file = Path.Combine(Application.persistentDataPath, "remote_config.json");
            // The instance kept here is changed directly further down, so the test relies on
            // GetConfig handing back this same cached object.
            InterstitialConfig config = HFramework.Config.GetConfig<InterstitialConfig>();
            // The value is kept so it can be restored at the end, because every later reader
            // shares this config.
            float delay = config.ShowCloseButtonDelay;
            // The value sits under the "Interstitial" section, and the field uses its camel-case
            // JSON name.
            File.WriteAllText(file, "{\"Interstitial\": {\"showCloseButtonDelay\": 7}}");
            // The periodic fetch and activation, then a read of the config once a refresh is due.
            EngineHost.OnMainThread(() => { FirebaseRemoteConfig.FetchAsync(); FirebaseRemoteConfig.ActivateFetched(); });
            // Moving the stored refresh timestamp back by 1201 makes the next GetConfig treat a
            // refresh as due. It then reads the activated value of 7 instead of returning the
            // cached field unchanged.
            config.remoteRefreshTimestamp -= 1201f;
            Assert.Equal(7f, HFramework.Config.GetConfig<InterstitialConfig>().ShowCloseButtonDelay);

            // Deleting the file and fetching again removes the server value. The field is still
            // set back by hand, because the cached instance keeps the 7 it already took.
            File.Delete(file);
            EngineHost.OnMainThread(() => { FirebaseRemoteConfig.FetchAsync(); FirebaseRemoteConfig.ActivateFetched(); });
            config.ShowCloseButtonDelay = delay;
        }

        [Fact]
        public void RandomNicknameIsAListedNameWithANumber()
        {
            // The nickname is a listed word and a number with one space between them, for example
            // "OWL 42".
            string[] parts = HInternal.Config.GetRandomNickname().Split(' ');
            Assert.Contains(parts[0], new[] { "FOX", "OWL", "LYNX", "BEAR", "HAWK" });
            // int.Parse throws on a non-number, so a malformed second part fails the test here as
            // well.
            Assert.InRange(int.Parse(parts[1]), 10, 99);
        }

        [Fact]
        public void CloudSaveKeepsTheHigherValuesOfBothDevices()
        {
            // A new path on every run keeps cloud data left by earlier runs out of the merge
            // checked below.
            string path = "tests/" + Guid.NewGuid().ToString("N");
            EngineHost.OnMainThread(() =>
            {
                // A fresh default instance is passed in; what comes back is the save the module
                // tracks for this path.
                GameSaveData first = HFramework.PlayerSave.GetSave(path, ScriptableObject.CreateInstance<GameSaveData>());
                first.SetBestScore(500);
                HFramework.PlayerSave.SetSave(path, first);
            });
            // The one-second wait gives the save time to be written before the file is read.
            world.Do("wait 1");
            // The host keeps PlayerPrefs in PlayerPrefs.json, so finding the path there shows the
            // save was also stored locally.
            Assert.Contains(path, File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")));

            // Another device: nothing kept locally, twelve games played there.
            GameSaveData second = null;
            EngineHost.OnMainThread(() =>
            {
                // Clearing the module and deleting the local key makes this look like a device
                // that has never held the save.
                HFramework.PlayerSave.ClearSaveModule();
                PlayerPrefs.DeleteKey(path);
                // GetSaveLocal reads only local data, so this save starts empty and then gets 12
                // games played and a best score of 0.
                second = HFramework.PlayerSave.GetSaveLocal(path, ScriptableObject.CreateInstance<GameSaveData>());
                second.SetGamesPlayed(12);
                // Setting the save merges it with the cloud copy, taking the higher value of each
                // field: best score max(0, 500) = 500 and games played max(12, 0) = 12.
                HFramework.PlayerSave.SetSave(path, second);
            });
            world.Do("wait 1");
            // The merge writes into second itself, which is why the object built on this device
            // now shows the other device's best score.
            Assert.Equal((500L, 12L), (second.GetBestScore(), second.GetGamesPlayed()));
        }

        [Fact]
        public void FetchingASaveWhileItsFetchLoopRunsFetchesItAgain()
        {
            string path = "tests/" + Guid.NewGuid().ToString("N");
            GameSaveData save = null;
            // This first GetSave starts the fetch loop for the path that the later FetchSave runs
            // into.
            EngineHost.OnMainThread(() => save = HFramework.PlayerSave.GetSave(path, ScriptableObject.CreateInstance<GameSaveData>()));
            world.Do("wait 1");
            // Another device puts a best score of 700 in the cloud.
            GameSaveData other = ScriptableObject.CreateInstance<GameSaveData>();
            other.SetBestScore(700);
            // The write goes straight to the database and skips the save module, so only a new
            // fetch can bring 700 into save.
            FirebaseDatabase.DefaultInstance.RootReference.Child(path).RunTransaction(d => { d.Value = JsonUtility.ToJson(other); return TransactionResult.Success(d); });

            // Although a different default instance is passed here, the check reads the object
            // from the first GetSave. The fetched data therefore has to reach the save already
            // tracked for the path.
            EngineHost.OnMainThread(() => HFramework.PlayerSave.FetchSave(path, ScriptableObject.CreateInstance<GameSaveData>()));
            world.Do("wait 1");
            Assert.Equal(700, save.GetBestScore());
        }

        [Fact]
        public void TheLaunchCountsOneSessionAndSavesIt()
        {
            // The statistics path is built from the user the world launched with, so it points at
            // that launch's profile.
            string path = H.Framework.PlayerSave.SavePathBuilder.BuildStatisticsProfilePath(world.LaunchUser);
            // The trailing comma keeps a count such as 10 or 12 from matching, so the check means
            // exactly one session.
            Assert.Contains("\"sessions\":1,", PlayerPrefs.GetString(path));
        }

        [Fact]
        public void CustomEventReachesTheServicesWithCommonParameters()
        {
            var output = new StringWriter();
            TextWriter console = Console.Out;
            // Analytics services print the events they would send, so capturing the console shows
            // what reached them.
            Console.SetOut(output);
            try { EngineHost.OnMainThread(() => HCommon.Analytics.LogCustomEvent("test_event", "menu")); }
            finally { Console.SetOut(console); }

            string printed = output.ToString();
            Assert.Contains("test_event", printed);
            // The common parameter sku carries the lower-case game name, the same one the
            // analytics project uses.
            Assert.Contains("sku=ski2d", printed);
        }

        // A scene of the hub alone, without a game's analytics controller, holding this many of the hub's.
        void LoadHubScene(int controllers)
        {
            // Each object is created with HubAnalyticsController already added, and no game scene
            // is loaded with it.
            EngineHost.RegisterScene("HubOnly", () => { for (int i = 0; i < controllers; i++) new GameObject("HubAnalytics", typeof(HubAnalyticsController)); });
            world.Do("load HubOnly");
            // The wait gives the new controllers time to start before anything is checked.
            world.Do("wait 1");
        }

        [Fact]
        public void OfTwoHubAnalyticsControllersInOneSceneOneStays()
        {
            try
            {
                LoadHubScene(2);
                // Two controllers were made, but only one is left.
                Assert.Single(UnityEngine.Object.FindObjectsOfType<HubAnalyticsController>());
            }
            finally { world.Rest(); }
        }

        [Fact]
        public void HubAnalyticsReportTheTileGamesListedAfterAnotherEntry()
        {
            // The hub's list is changed in place, so the entry added next is removed in finally to
            // give later tests the list unchanged.
            var games = HInternal.Config.GetHubConfig().GamesInfo;
            // The non-tile entry at index 0 moves every tile game down by one place. The report
            // below has to skip it to still tie the best score to Ski2D.
            games.Insert(0, new GameHubConfig.GameInfo { gameName = "Site", isGameTile = false });
            var output = new StringWriter();
            TextWriter console = Console.Out;
            try
            {
                LoadHubScene(1);
                // Capture starts only after loading, so only the event's own output is checked.
                Console.SetOut(output);
                EngineHost.OnMainThread(() => HCommon.Analytics.LogCustomEvent("test_event", "menu"));
            }
            finally { Console.SetOut(console); games.RemoveAt(0); world.Rest(); }
            // A best_score_ski2d parameter shows that the hub controller matched Ski2D even with
            // the inserted entry in front of it.
            Assert.Contains("best_score_ski2d=", output.ToString());
        }

        [Fact]
        public void CrossPromoInterstitialOpensOverTheStartingPauseAndLeadsToThePromotedPage()
        {
            var output = new StringWriter();
            TextWriter console = Console.Out;
            // It waits for gameplay to end (as a run's result window ends it), then shows over the
            // game's starting pause.
            EngineHost.OnMainThread(HCommon.Game.GameplayEnded);
            // Loading Ski2D opens its starting pause window.
            world.Do("load Ski2D");
            EngineHost.OnMainThread(HCommon.CrossPromo.ShowInterstitial);
            world.Do("wait 1");
            // The order is checked as well as the names: the pause window sits below, with the
            // interstitial opened over it.
            Assert.Equal(new[] { "WindowPause(Clone)", "WindowInterstitial(Clone)" }, Host.Program.OpenWindows().ConvertAll(w => w.name));

            Console.SetOut(output);
            try { world.Do("tap InterstitialButton"); }
            finally { Console.SetOut(console); }
            // The host prints every Application.OpenURL call, so the capture shows the button
            // opened the promoted page.
            Assert.Contains("Application.OpenURL: https://localhost/promo", output.ToString());
            // The Ski2D scene and its windows are handed back to the world's resting state.
            world.Rest();
        }
    }
}
