/*
 * Plays the hub the way a player does, through taps, keys, drags and typing on the shared world,
 * and checks the results through the HCommon, HFramework and HInternal facades. Windows() lists
 * open windows by prefab name. CloseAll hides them and asserts that none remain; most tests end
 * with it so the next one starts from an empty window stack. Leaderboard, sign-in and login work
 * runs on the player loop through EngineHost.OnMainThread. Event handlers added for a check are
 * removed again so they don't fire during later tests.
 */
using System.Collections.Generic;
using System.Linq;
using H.Common;
using H.Framework;
using H.Framework.Leaderboards;
using H.Framework.Windows;
using H.Internal;
using H.Internal.Windows;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The hub's jobs, taken as a player takes them, on the one booted world.</summary>
    [Collection("World")]
    public class HubTests
    {
        /// <summary>
        /// This is the shared fixture of the "World" collection, so state such as currency, profile
        /// and login carries over between tests.
        /// </summary>
        readonly World world;
        public HubTests(World world) { this.world = world; }

        /// <summary>
        /// Instantiated windows carry Unity's "(Clone)" suffix, which is stripped so expectations
        /// can use prefab names: "WindowSettings(Clone)" becomes "WindowSettings".
        /// </summary>
        List<string> Windows() => Host.Program.OpenWindows().Select(w => w.name.Replace("(Clone)", "")).ToList();

        void CloseAll()
        {
            // HideAll needs the wait that follows for windows to finish closing.
            HFramework.Windows.HideAll();
            world.Do("wait 1");
            // Asserting an empty stack here stops a window that stayed open from leaking into the
            // next test.
            Assert.Empty(Windows());
        }

        [Fact]
        public void WindowsStackAndTellWhichIsInFront()
        {
            world.Do("tap SettingsButton");
            Window settings = HFramework.Windows.GetTopWindow();
            var events = new List<string>();
            // Both handlers are attached to the settings window, so the events record it being
            // covered by About and then being uncovered.
            settings.OnMovingToBackground += () => events.Add("background");
            settings.OnMovingToForeground += () => events.Add("foreground");

            world.Do("tap AboutButton");
            Assert.Equal(new[] { "WindowSettings", "WindowAbout" }, Windows());
            Assert.IsType<WindowAbout>(HFramework.Windows.GetTopWindow());

            // Escape closes only the top window, About, and leaves Settings open.
            world.Do("key Escape");
            world.Do("wait 1");
            Assert.Equal(new[] { "WindowSettings" }, Windows());
            // The exact order matters: moving to the background when About opens, then to the
            // foreground when it closes.
            Assert.Equal(new[] { "background", "foreground" }, events);
            CloseAll();
        }

        [Fact]
        public void BackKeyWithNoWindowAsksToQuitAndNoKeepsTheGame()
        {
            // No window may be open, otherwise Escape would close that window instead of asking to
            // quit.
            Assert.Empty(Windows());
            world.Do("key Escape");
            world.Do("wait 2");
            Assert.Equal(new[] { "WindowInfo" }, Windows());
            Assert.Equal("QUIT", world.Find("InfoTitle").GetComponent<Text>().text);

            world.Do("tap NoButton");
            world.Do("wait 1");
            Assert.Empty(Windows());
            // Answering no closes the dialog without asking the engine to quit.
            Assert.False(EngineHost.QuitRequested);
        }

        [Fact]
        public void MusicToggleTurnsMusicOffAndSavesIt()
        {
            world.Do("tap SettingsButton");
            world.Do("wait 1");
            // The test starts from whatever the setting is now and toggles it twice, so it passes
            // either way and leaves the setting as it found it.
            bool before = HCommon.Audio.GetMusicEnabled();

            // Calling this clears the record of started sounds, so the later check only sees
            // sounds from this point on.
            EngineHost.TakeSoundsStarted();
            world.Do("tap MusicToggle");
            world.Do("wait 0.1");
            Assert.Equal(!before, HCommon.Audio.GetMusicEnabled());
            // The toggle is saved straight away in the system settings, not only applied to the
            // audio.
            Assert.Equal(!before, HInternal.Save.GetSystemSettings().isMusicEnable);
            // The mixer goes to the snapshot that silences the Music group (or back to both).
            Assert.Equal(before ? "SfxOnly" : "Both", Host.Boot.Mixer.currentSnapshot.name);

            // A button's tap sounds play through the SFX group.
            world.Do("tap AboutButton");
            // The name in brackets is the mixer group the tap sound played through.
            Assert.Contains("TapDown (SFX)", EngineHost.TakeSoundsStarted());
            world.Do("key Escape");
            world.Do("wait 1");

            world.Do("tap MusicToggle");
            // The second toggle puts the saved setting back to its starting value.
            Assert.Equal(before, HInternal.Save.GetSystemSettings().isMusicEnable);
            CloseAll();
        }

        [Fact]
        public void AnAudioModuleWithNoServiceInTheSceneAddsOneThatPlays()
        {
            GameObject audio = world.Find("Audio");
            // With the scene's Audio object switched off, the new module finds no service and has
            // to make its own.
            audio.SetActive(false);
            var module = new GameObject("AudioFallback").AddComponent<H.Framework.Audio.AudioModule>();
            EngineHost.TakeSoundsStarted();
            module.PlaySFX(new AudioClip { name = "Fallback" });
            // Audio is switched back on before the assertion, so a failing check still leaves it
            // on for later tests.
            audio.SetActive(true);
            Object.Destroy(module.gameObject);
            // "(no group)" shows the fallback source plays without being routed through a mixer
            // group.
            Assert.Contains("Fallback (no group)", EngineHost.TakeSoundsStarted());
        }

        [Fact]
        public void NicknameDropsInvalidCharactersAndIsSavedInUpperCase()
        {
            world.Do("tap SettingsButton");
            world.Do("wait 1");
            // "$" and "!" are dropped and the letters are upper-cased, so "ice$ fox!" is saved as
            // "ICE FOX".
            world.Do("type NicknameField ice$ fox!");
            Assert.Equal("ICE FOX", HCommon.Save.GetProfile().displayName);

            // A name made only of spaces is refused, and the previous name stays.
            world.Do("type NicknameField    ");
            Assert.Equal("ICE FOX", HCommon.Save.GetProfile().displayName);
            CloseAll();
        }

        [Fact]
        public void RemovingMoreSoftCurrencyThanHeldFails()
        {
            long balance = HCommon.Shop.GetSoftCurrency();
            // Asking for one more than the balance fails as a whole, and nothing is taken.
            Assert.False(HCommon.Shop.TryRemoveSoftCurrency(balance + 1));
            Assert.Equal(balance, HCommon.Shop.GetSoftCurrency());
        }

        [Fact]
        public void LeaderboardKeepsTheHigherScoreAndTheWindowShowsIt()
        {
            string game = HCommon.Config.GetGameConfig().GameName;
            long best = -1;
            UnityEngine.Events.UnityAction<long> onBest = s => best = s;
            HCommon.Leaderboards.OnBestScoreFetched += onBest;
            // Called on the player loop's thread, as the game calls them.
            EngineHost.OnMainThread(() => HCommon.Leaderboards.SetScore(900, game));
            world.Do("wait 1");
            EngineHost.OnMainThread(() => HCommon.Leaderboards.SetScore(300, game));
            world.Do("wait 1");
            EngineHost.OnMainThread(HCommon.Leaderboards.FetchBestScore);
            // best starts at -1 to mean "not fetched yet". The loop waits at most ten half-seconds
            // and stops as soon as the callback sets it.
            for (int i = 0; i < 10 && best < 0; i++) world.Do("wait 0.5");
            HCommon.Leaderboards.OnBestScoreFetched -= onBest;
            var p = HCommon.Save.GetProfile();
            // The failure message adds the user, name and avatar to show which profile was read.
            Assert.True(best == 900, $"best {best}, user {HFramework.Auth.CurrentUser.UId}, name '{p.displayName}', avatar '{p.avatarUrl}'");

            world.Do("tap LeaderboardsButton");
            world.Do("wait 3");
            Assert.Equal("1st", world.Find("Place").GetComponent<Text>().text);
            Assert.Equal("900", world.Find("Score").GetComponent<Text>().text);
            // No OfflineImage means the window got its data from the leaderboard service.
            Assert.False(world.Find("OfflineImage") != null);

            // A swipe to the right moves to the next game's leaderboards: a new window.
            Window shown = HFramework.Windows.GetTopWindow();
            // A drag of 400 to the right counts as a swipe to the next game.
            world.Do("drag SwipeArea 400 0");
            world.Do("wait 1");
            Assert.IsType<WindowLeaderboards>(HFramework.Windows.GetTopWindow());
            // NotSame shows the next game's board opened as a new window instead of reusing the
            // one shown.
            Assert.NotSame(shown, HFramework.Windows.GetTopWindow());
            CloseAll();
        }

        [Fact]
        public void ThePlayerWithNoEntryHasABestScoreOfZero()
        {
            long best = -1;
            UnityEngine.Events.UnityAction<long> onBest = s => best = s;
            HCommon.Leaderboards.OnBestScoreFetched += onBest;
            // A random user id has no entry. The check against best, which starts at -1, shows the
            // callback fired with 0 and not that it never fired.
            EngineHost.OnMainThread(() => HFramework.Leaderboards.GetBestScore(HCommon.Config.GetGameConfig().GameName, "normal", "global", System.Guid.NewGuid().ToString("N")));
            world.Do("wait 1");
            HCommon.Leaderboards.OnBestScoreFetched -= onBest;
            Assert.Equal(0, best);
        }

        [Fact]
        public void AnotherBoardOfTheGameIsFetchedNotTheCachedOne()
        {
            string game = HCommon.Config.GetGameConfig().GameName;
            List<ScoreNode> fetched = null;
            // The nodes are copied so the check reads what this callback received.
            UnityEngine.Events.UnityAction<List<ScoreNode>, string> onFetched = (nodes, name) => fetched = new List<ScoreNode>(nodes);
            HCommon.Leaderboards.OnLeaderboardFetched += onFetched;
            // A posted score fetches the game's global board again.
            EngineHost.OnMainThread(() => HCommon.Leaderboards.SetScore(100, game));
            world.Do("wait 1");
            // The posted score made the global board be fetched again, and it now holds entries.
            Assert.NotEmpty(fetched);
            // The weekly board is a different board of the same game, and it comes back empty
            // here.
            EngineHost.OnMainThread(() => HFramework.Leaderboards.GetLeaderboard(game, "normal", "weekly", 100));
            world.Do("wait 1");
            HCommon.Leaderboards.OnLeaderboardFetched -= onFetched;
            // An empty list shows the weekly board was actually fetched, not the cached global
            // board holding the score just posted.
            Assert.Empty(fetched);
        }

        [Fact]
        public void CustomizationRefusesALockedItemWithoutCurrencyAndBuysItWithEnoughAndTheNextRunWearsIt()
        {
            world.Do("tap CustomizationButton");
            world.Do("wait 1");
            // The last item made: the dearest suit.
            GameObject item = world.Find("VanityItem(Clone)");
            // The price is read from the item's locked label, so the test follows whatever price
            // the config gives.
            long price = long.Parse(item.transform.Find("Locked/Price").GetComponent<Text>().text);
            // Emptying the wallet makes the first tap a purchase with no currency at all.
            HCommon.Shop.TryRemoveSoftCurrency(HCommon.Shop.GetSoftCurrency());

            world.Do("tap VanityItem(Clone)");
            // "2" is this suit's id in the wallet's "suits" list; it is missing because the
            // purchase was refused.
            Assert.DoesNotContain("2", HCommon.Save.GetGameWallet().GetVanityItems("suits"));

            // Adding price + 5 leaves exactly 5 after the purchase: for a price of 300, 305 - 300
            // = 5.
            HCommon.Shop.TryAddSoftCurrency(price + 5);
            world.Do("tap VanityItem(Clone)");
            Assert.Contains("2", HCommon.Save.GetGameWallet().GetVanityItems("suits"));
            Assert.Equal(5, HCommon.Shop.GetSoftCurrency());
            CloseAll();

            // The next run's skier wears the suit bought.
            world.Rest();
            // The body of the new run's skier is read after the reload, so this checks the bought
            // suit applies to a later run.
            var body = H.Games.Ski2D.Gameplay.Characters.Player.PlayerBehaviour.GetInstance().transform.Find("View/Body");
            // The texture name ends in the same id as the bought item, 2.
            Assert.Equal("Suit2", body.GetComponent<MeshRenderer>().sharedMaterial.mainTexture.name);
        }

        [Fact]
        public void SoftCurrencyShopListsThePacksAndAnUnpaidPackAddsNothing()
        {
            long before = HCommon.Shop.GetSoftCurrency();
            world.Do("tap ShopButton");
            world.Do("wait 1");
            Assert.IsType<WindowSoftCurrencyShop>(HFramework.Windows.GetTopWindow());
            // Pack names are read in the order the window lists them, and that order must match
            // the config.
            string[] names = HFramework.Windows.GetTopWindow().GetComponentsInChildren<Text>().Where(t => t.name == "PackName").Select(t => t.text).ToArray();
            Assert.Equal(HCommon.Config.GetGameConfig().EconomyConfig.SoftCurrencyShopItems.Select(p => p.Name), names);

            // No store answers here, so a pack is never paid for.
            world.Do("tap CurrencyPack(Clone)");
            // The balance is unchanged because the purchase never completes.
            Assert.Equal(before, HCommon.Shop.GetSoftCurrency());
            CloseAll();
        }

        [Fact]
        public void PickingAnAvatarSavesItInTheProfile()
        {
            world.Do("tap SettingsButton");
            world.Do("tap AvatarEditButton");
            world.Do("wait 2");
            // Two avatars in turn, each cell named by its place in the list.
            foreach (string cell in new[] { "AvatarCell(Clone) 2", "AvatarCell(Clone) 3" })
            {
                world.Do("tap " + cell);
                // SceneKit.Get reads the tapped cell's "url". Tapping two cells in turn shows that
                // each pick replaces the profile's current avatar.
                Assert.Equal(Host.SceneKit.Get<string>(world.Find(cell).GetComponent<AvatarButton>(), "url"), HInternal.Avatars.GetCurrentAvatarUrl());
            }
            CloseAll();
        }

        [Fact]
        public void ACancelledFacebookLoginOpensTheErrorDialogAndKeepsThePlayer()
        {
            string player = HFramework.Auth.CurrentUser.UId;
            // The value is set only around the login call and cleared in finally, so no later
            // login sees it.
            System.Environment.SetEnvironmentVariable("FB_TEST_LOGIN", "cancel");
            try { EngineHost.OnMainThread(HCommon.Social.LogInFacebook); }
            finally { System.Environment.SetEnvironmentVariable("FB_TEST_LOGIN", null); }
            world.Do("wait 1");
            Assert.StartsWith("Facebook Error", world.Find("InfoTitle").GetComponent<Text>().text);
            // After the cancelled login the same user is still signed in.
            Assert.Equal(player, HFramework.Auth.CurrentUser.UId);
            CloseAll();
        }

        [Fact]
        public void FacebookConnectGivesTheBonusAndReconnectingMergesIntoTheLinkedAccount()
        {
            long before = HCommon.Shop.GetSoftCurrency();
            world.Do("tap SettingsButton");
            world.Do("wait 1");
            world.Do("tap FacebookButton");
            world.Do("wait 1");
            Assert.True(HCommon.Social.IsFBLoggedIn());
            // Connecting adds the configured login bonus to the balance from before.
            Assert.Equal(before + HCommon.Config.GetGameConfig().EconomyConfig.FacebookLoginCurrencyBonus, HCommon.Shop.GetSoftCurrency());
            Assert.Equal("CONNECTED", world.Find("FacebookStatus").GetComponent<Text>().text);
            string linked = HFramework.Auth.CurrentUser.UId;
            // The linked account's id and balance are kept to compare with after reconnecting.
            long linkedBalance = HCommon.Shop.GetSoftCurrency();
            // A game start saves the wallet.
            CloseAll();
            // Resting the world starts a game, which saves the wallet as the existing comment
            // says.
            world.Rest();

            // Disconnecting leaves an offline player with a wallet of its own; connecting again
            // signs in to the linked account, merges the offline progress into it and gives no
            // second bonus.
            world.Do("tap SettingsButton");
            world.Do("wait 1");
            world.Do("tap FacebookButton");
            Assert.False(HCommon.Social.IsFBLoggedIn());
            Assert.NotEqual(linked, HFramework.Auth.CurrentUser.UId);
            // The offline player starts with an empty wallet of its own.
            Assert.Equal(0, HCommon.Shop.GetSoftCurrency());
            // The offline player's next launch signs in at once, without waiting for the retry.
            int signIns = 0;
            UnityEngine.Events.UnityAction count = () => signIns++;
            HCommon.Game.OnSignIn += count;
            // Counting right after the call, with no wait, shows OnSignIn fires once and at once.
            EngineHost.OnMainThread(HFramework.Auth.SignIn);
            HCommon.Game.OnSignIn -= count;
            Assert.Equal(1, signIns);
            CloseAll();
            world.Do("tap SettingsButton");
            world.Do("wait 1");
            world.Do("tap FacebookButton");
            world.Do("wait 1");
            Assert.True(HCommon.Social.IsFBLoggedIn());
            Assert.Equal(linked, HFramework.Auth.CurrentUser.UId);
            // The offline wallet held 0, so the merge adds nothing, and a second bonus would show
            // as a larger balance here.
            Assert.Equal(linkedBalance, HCommon.Shop.GetSoftCurrency());
            // The offline player's sign-in retry, due 15 s after the disconnect, keeps the linked account.
            world.Do("wait 20");
            Assert.Equal(linked, HFramework.Auth.CurrentUser.UId);
            Assert.Equal("CONNECTED", world.Find("FacebookStatus").GetComponent<Text>().text);
            CloseAll();
        }
    }
}
