/*
 * Plays Ski2D runs on the shared world and checks gameplay: sliding and scoring, steering, best
 * score, difficulty, pooled effects and objects, coins, crashes with continue, share and restart,
 * pause and focus, ice, rivals, bonus gates, stones, cracks and leaving the map. StartRun reloads
 * the scene with a fixed random seed and starts the skier through the starting pause. The other
 * helpers find obstacle prefabs in the collider groups and put objects or rivals into the band the
 * skier is in, on the player loop. SceneKit's Get reads named members of game components. xUnit
 * disposes each test's instance, and Dispose rests the world.
 */
using System;
using System.IO;
using System.Linq;
using H.Common;
using H.Framework;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Gameconfig;
using H.Games.Ski2D.Gameplay.Characters;
using H.Games.Ski2D.Gameplay.Characters.Enemy;
using H.Games.Ski2D.Gameplay.Characters.Player;
using H.Games.Ski2D.Gameplay.Colliders;
using H.Games.Ski2D.Gameplay.Colliders.Groups;
using H.Games.Ski2D.Gameplay.Colliders.Objects;
using H.Games.Ski2D.Gameplay.Colliders.Objects.BonusGate;
using H.Games.Ski2D.Gameplay.Score;
using H.Games.Ski2D.Prefabs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Host.SceneKit;

namespace Game.Tests
{
    /// <summary>The game's jobs, taken as a player takes them; each test leaves the world at rest.</summary>
    [Collection("World")]
    public class SkiTests : IDisposable
    {
        readonly World world;
        public SkiTests(World world) { this.world = world; }

        /// <summary>
        /// xUnit calls Dispose after every test, even a failed one, so each test hands back a world
        /// at rest.
        /// </summary>
        public void Dispose() => world.Rest();

        // A fresh run, started as a player starts it: the starting pause's full-screen resume.
        PlayerBehaviour StartRun()
        {
            // The seed is set before the load so the slope built during loading draws from the
            // seeded sequence.
            UnityEngine.Random.InitState(7);   // the same slope every run, so a test never meets a luckier or harder one
            world.Do("load Ski2D");
            world.Do("wait 0.5");
            // Resuming from the starting pause starts the run.
            world.Do("tap ResumeButton");
            // This is the skier of the scene just loaded, not one from an earlier run.
            return PlayerBehaviour.GetInstance();
        }

        // The slope's obstacle of that name, as the collider groups hold it.
        static GameObject SlopePrefab(string name)
        {
            var prefabs = SkiSingleton<GameplayPrefabs>.GetInstance();
            // Every group's objectPrefabs are gathered into one sequence. First throws when no
            // prefab has the name, which fails the test.
            return Get<GameObject[]>(prefabs, "colliders").SelectMany(g => Get<GameObject[]>(g.GetComponent<GeneratedColliderGroup>(), "objectPrefabs"))
                .First(o => o.name == name);
        }

        // Placed as a group places its objects: from the pool, under the band the skier is in (the first band: trees only).
        static GameObject PlaceOnSlope(GameObject prefab, Vector3 position)
        {
            var prefabs = SkiSingleton<GameplayPrefabs>.GetInstance();
            GameObject placed = null;
            // The object is placed under the current middle group, the band the skier is in, so it
            // stays among the slope objects it would normally be made with.
            EngineHost.OnMainThread(() => placed = prefabs.SpawnObject(prefab, prefabs.CurrentMiddleGroup.transform, position));
            return placed;
        }

        // Where the skier will be in that many seconds, going on as it goes now.
        static Vector3 Ahead(PlayerBehaviour player, float seconds) =>
            player.transform.position + (Vector3)(player.GetComponent<Rigidbody2D>().velocity * seconds);

        // A rival put beside the skier, as the enemies controller puts one in, held almost still by its speed limits.
        static EnemyBehaviour PlaceRival(Vector3 position)
        {
            var prefabs = SkiSingleton<GameplayPrefabs>.GetInstance();
            // The rival is the first prefab in the enemies controller's list.
            GameObject prefab = Get<GameObject[]>(SkiSingleton<EnemiesController>.GetInstance(), "enemiesPrefabs")[0];
            EnemyBehaviour rival = null;
            EngineHost.OnMainThread(() =>
            {
                GameObject rivalObject = UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity);
                rivalObject.transform.SetParent(prefabs.CurrentMiddleGroup.transform);
                rival = rivalObject.GetComponent<EnemyBehaviour>();
                // With the minimum and maximum range both 0.1 and the limit 0.1, the rival barely
                // moves.
                rival.SetVelocityLimits(new MinMaxRange(0.1f, 0.1f), 0.1f);
            });
            return rival;
        }

        /// <summary>
        /// StartsWith matches the window whether or not its name has the "(Clone)" suffix.
        /// </summary>
        static bool ResultsOpen() => Host.Program.OpenWindows().Any(w => w.name.StartsWith("WindowResult"));

        // Lets the skier go unsteered until it crashes (a wall stops it within seconds).
        void WaitForCrash(PlayerBehaviour player)
        {
            // The loop waits at most forty quarter-seconds and stops at the crash. The wait after
            // it gives the results window time to open.
            for (int i = 0; i < 40 && !player.IsDead; i++) world.Do("wait 0.25");
            Assert.True(player.IsDead, "the skier crashes");
            world.Do("wait 1");
        }

        [Fact]
        public void ARunSlidesDownhillAndScoresTheDistance()
        {
            PlayerBehaviour player = StartRun();
            Assert.True(player.AlreadyStarted);
            float y0 = player.transform.position.y;
            world.Do("wait 1");
            float y1 = player.transform.position.y;
            // The drop must be more than one unit, not just any movement.
            Assert.True(y1 < y0 - 1f, "the skier goes down the slope");

            var score = SkiSingleton<ScoreController>.GetInstance();
            float factor = SkiSingleton<SkiGameConfigController>.GetInstance().gameConfig.PointsToMetersFactor;
            // The score is counted from y of zero, so the expected value uses y1 itself. For y1 =
            // -12.3 and a factor of 2, |-24.6| rounds to 25.
            Assert.Equal(Mathf.RoundToInt(Mathf.Abs(y1 * factor)), score.CurrentScore);
            Assert.True(score.CurrentScore > 0);
            Assert.Equal(score.CurrentScore.ToString(), world.Find("ScoreField").GetComponent<Text>().text);
        }

        [Fact]
        public void SteeringPressTurnsTheSkierTheOtherWay()
        {
            PlayerBehaviour player = StartRun();
            world.Do("wait 0.5");
            float vx = player.GetComponent<Rigidbody2D>().velocity.x;
            // Half a second after the start the skier's velocity already heads right.
            Assert.True(vx > 0, "a new skier heads right");
            world.Do("down InputArea");
            world.Do("wait 1");
            world.Do("up InputArea");
            // Holding the input area for a second lowers the sideways velocity, turning the skier
            // towards the left.
            Assert.True(player.GetComponent<Rigidbody2D>().velocity.x < vx);
        }

        [Fact]
        public void BestScoreIsKeptOnlyWhenHigher()
        {
            var gamestate = SkiSingleton<SkiGamestateController>.GetInstance();
            long best = gamestate.gamestate.GetBestScore();
            bool set = false;
            // best + 10 is higher than the stored value, so it is accepted.
            EngineHost.OnMainThread(() => set = gamestate.TrySetBestScore(best + 10));
            Assert.True(set, "a new best is reported");
            Assert.Equal(best + 10, gamestate.gamestate.GetBestScore());
            // best + 5 is lower than the new best + 10, so it is refused and the stored best stays
            // at best + 10.
            EngineHost.OnMainThread(() => set = gamestate.TrySetBestScore(best + 5));
            Assert.False(set);
            Assert.Equal(best + 10, gamestate.gamestate.GetBestScore());
        }

        [Fact]
        public void DifficultyGrowsWithSpawnsAndItsLevelIsSaved()
        {
            var prefabs = SkiSingleton<GameplayPrefabs>.GetInstance();
            var gamestate = SkiSingleton<SkiGamestateController>.GetInstance();
            int saved = gamestate.gamestate.CollidersCount;
            // Three group prefabs unlock one every three spawns: nine spawns reach the last.
            EngineHost.OnMainThread(() => { for (int i = 0; i < 9; i++) prefabs.SpawnColliderGroup(-100f - 20f * i, false); });
            // Math.Max covers a level already saved above 3, which nine more spawns must not
            // lower.
            Assert.Equal(Math.Max(saved, 3), gamestate.gamestate.CollidersCount);
            // The level is in the game save right after spawning, without a separate save step.
            Assert.Equal(gamestate.gamestate.CollidersCount, HCommon.Save.GetGameSave<Ski2DSaveData>().CollidersCount);
        }

        [Fact]
        public void EffectsCutShortByARestartStillPlayInTheNextRun()
        {
            PlayerBehaviour player = StartRun();
            // The prefab is the one the skier's view uses for its snow drifts.
            GameObject snow = Get<GameObject>(player.view, "snowEffectPrefab");
            // Spawned as the skier's drifts spawn them, a dozen at once; the reload ends them before their particles do.
            EngineHost.OnMainThread(() => { for (int i = 0; i < 12; i++) SkiSingleton<GameplayPrefabs>.GetInstance().SpawnObject(snow, null, player.transform.position); });
            player = StartRun();
            GameObject effect = null;
            // The first spawn in the new run must hand out a working effect, even though earlier
            // copies were cut off mid-play.
            EngineHost.OnMainThread(() => effect = SkiSingleton<GameplayPrefabs>.GetInstance().SpawnObject(snow, null, player.transform.position));
            Assert.True(effect.activeSelf, "the effect plays");
        }

        [Fact]
        public void ACoinInThePathAddsSoftCurrency()
        {
            PlayerBehaviour player = StartRun();
            world.Do("wait 0.2");
            long before = HCommon.Shop.GetSoftCurrency();
            var prefabs = SkiSingleton<GameplayPrefabs>.GetInstance();
            var score = SkiSingleton<ScoreController>.GetInstance();
            // Placed as a group places its coin: from the pool, under the band the skier is in.
            EngineHost.OnMainThread(() => prefabs.SpawnObject(score.coinPrefab, prefabs.CurrentMiddleGroup.transform,
                player.transform.position + new Vector3(0f, -1.5f, 0f)));
            world.Do("wait 1");
            Assert.Equal(before + 1, HCommon.Shop.GetSoftCurrency());
            // The on-screen counter shows the new balance as well as the wallet.
            Assert.Equal((before + 1).ToString(), world.Find("SoftCurrency").GetComponent<Text>().text);
        }

        [Fact]
        public void TheCoinCounterFollowsTheWalletThatASignInSetsUp()
        {
            StartRun();
            // Signing in during a run sets up the wallet the counter must follow from then on.
            EngineHost.OnMainThread(HFramework.Auth.SignIn);
            world.Do("wait 0.2");
            HCommon.Shop.TryAddSoftCurrency(1);
            // After adding 1 the label must match the balance, which shows the counter is bound to
            // the new wallet.
            Assert.Equal(HCommon.Shop.GetSoftCurrency().ToString(), world.Find("SoftCurrency").GetComponent<Text>().text);
        }

        [Fact]
        public void ACrashSavesTheBestScoreAndOneContinueARunRespawnsTheSkier()
        {
            PlayerBehaviour player = StartRun();
            WaitForCrash(player);
            Assert.Contains(Host.Program.OpenWindows(), w => w.name.StartsWith("WindowResult"));
            long best = HCommon.Save.GetGameSave<Ski2DSaveData>().GetBestScore();
            // The saved best is at least this run's score, so the crash stored it.
            Assert.True(best >= SkiSingleton<ScoreController>.GetInstance().CurrentScore);

            world.Do("tap ContinueButton");
            world.Do("wait 4");
            // The four-second wait lets the results close before the respawn is checked.
            Assert.DoesNotContain(Host.Program.OpenWindows(), w => w.name.StartsWith("WindowResult"));
            PlayerBehaviour respawned = PlayerBehaviour.GetInstance();
            // The respawned skier is a different object from the one that crashed.
            Assert.NotSame(player, respawned);
            // The first tap is used up by the closing window, the next one starts the skier.
            world.Do("tap InputArea");
            world.Do("tap InputArea");
            Assert.True(respawned.AlreadyStarted);

            WaitForCrash(respawned);
            // Only one continue is offered per run, so the second crash shows no ContinueButton,
            // and sharing is offered instead.
            Assert.Null(world.Find("ContinueButton"));
            Assert.NotNull(world.Find("ShareButton"));
        }

        [Fact]
        public void AfterACrashShareSendsTheScoreWithAScreenshotAndRestartReloadsTheRun()
        {
            PlayerBehaviour player = StartRun();
            WaitForCrash(player);
            world.Do("wait 4");   // the continue offer runs out, then sharing is offered
            // The score is read after the crash, so it is the run's final score.
            long score = SkiSingleton<ScoreController>.GetInstance().CurrentScore;

            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try { world.Do("tap ShareButton"); world.Do("wait 2"); }
            finally { Console.SetOut(console); }
            Assert.Contains("[NativeShare] text=", output.ToString());
            // Splitting on "[NativeShare]" and taking part 1 checks the score in the text after
            // the first share marker, not elsewhere in the output.
            Assert.Contains(score.ToString(), output.ToString().Split("[NativeShare]")[1]);
            // The screenshot file shows the share took a picture along with the text.
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "share_screenshot.png")));

            world.Do("tap RestartGameButton");
            world.Do("wait 1");
            Assert.NotSame(player, PlayerBehaviour.GetInstance());
            // After the restart the run waits in its starting pause, with a new skier that has not
            // started.
            Assert.False(PlayerBehaviour.GetInstance().AlreadyStarted);
            Assert.Contains(Host.Program.OpenWindows(), w => w.name.StartsWith("WindowPause"));
        }

        [Fact]
        public void PlayInTheRankingOverTheResultsStartsANewRun()
        {
            WaitForCrash(StartRun());
            world.Do("tap LeaderboardsButton");
            world.Do("wait 1");
            world.Do("tap PlayButton");
            // The three-second wait lets the results close and the new run load.
            world.Do("wait 3");
            Assert.False(ResultsOpen());
            world.Do("tap ResumeButton");
            // Resuming starts the new run, just as after a normal load.
            Assert.True(PlayerBehaviour.GetInstance().AlreadyStarted);
        }

        [Fact]
        public void PauseAndFocusLossStopTheSkierAndTheMusicFollows()
        {
            PlayerBehaviour player = StartRun();
            // 0.6 seconds into the run the gameplay music is already playing.
            world.Do("wait 0.6");
            AudioSource music = world.Find("GameplayMusic").GetComponent<AudioSource>();
            Assert.True(music.isPlaying);

            world.Do("tap PauseButton");
            world.Do("wait 1");
            float y = player.transform.position.y;
            world.Do("wait 1");
            // The position is taken one second after pausing and again one second later; the same
            // y shows the skier is held still.
            Assert.Equal(y, player.transform.position.y);
            Assert.False(music.isPlaying);

            world.Do("tap ResumeButton");
            world.Do("wait 0.6");
            // Once resumed, the skier moves down the slope again.
            Assert.True(player.transform.position.y < y);
            Assert.True(music.isPlaying);

            world.Do("focus off");
            world.Do("wait 1");
            // Losing focus opens the pause window as a pause tap does.
            Assert.Contains(Host.Program.OpenWindows(), w => w.name.StartsWith("WindowPause"));
            Assert.False(music.isPlaying);
            // Focus is given back so later tests run with the app in focus.
            world.Do("focus on");
        }

        [Fact]
        public void OnAnIceAreaTheSkierSteersHalfAsHardAndLeavesATrailOnTheSlope()
        {
            PlayerBehaviour player = StartRun();
            world.Do("wait 0.3");
            // The ice is placed 2.5 below the skier, in its path.
            PlaceOnSlope(SlopePrefab("IceArea"), player.transform.position + new Vector3(0f, -2.5f, 0f));
            Rigidbody2D body = player.GetComponent<Rigidbody2D>();
            float vx = body.velocity.x;
            world.Do("wait 0.0333");
            // The change in velocity over one short step before the ice is the baseline for the
            // steering comparison.
            float gainOffIce = body.velocity.x - vx;
            // The loop takes at most 30 short steps and stops once the skier is on the ice.
            for (int i = 0; i < 30 && !player.movement.IsMovingOnIce; i++) world.Do("wait 0.0333");
            Assert.True(player.movement.IsMovingOnIce, "the skier reaches the ice");
            // Single fails unless exactly one object has this tag, the trail. While on the ice it
            // is a child of the skier.
            GameObject trail = GameObject.FindGameObjectsWithTag("Tag5").Single();
            Assert.True(trail.transform.IsChildOf(player.transform));

            vx = body.velocity.x;
            world.Do("wait 0.0333");
            // 0.6 leaves some margin over half. An off-ice gain of 0.4 allows at most 0.24 on ice.
            Assert.True(body.velocity.x - vx < gainOffIce * 0.6f, "steering bites less on ice");

            // The loop takes at most 60 short steps to leave the ice.
            for (int i = 0; i < 60 && player.movement.IsMovingOnIce; i++) world.Do("wait 0.0333");
            Assert.False(player.movement.IsMovingOnIce);
            Assert.False(player.IsDead);
            // Once off the ice the trail moves from the skier to the slope band, so it stays where
            // it was drawn.
            Assert.Same(SkiSingleton<GameplayPrefabs>.GetInstance().CurrentMiddleGroup.transform, trail.transform.parent);
        }

        [Fact]
        public void LeavingARivalsSideGivesTheNearMissBonusAndCoinsAhead()
        {
            PlayerBehaviour player = StartRun();
            world.Do("wait 0.3");
            var prefabs = SkiSingleton<GameplayPrefabs>.GetInstance();
            // Coins are counted first so the check below sees only the ones added by the bonus.
            int coins = prefabs.CurrentMiddleGroup.GetComponentsInChildren<CoinBehaviour>().Length;
            // Just behind the skier on its left: inside the rival's near-miss area, clear of its body.
            EnemyBehaviour rival = PlaceRival(player.transform.position + new Vector3(-1.2f, 0.2f, 0f));
            world.Do("wait 1");
            Assert.False(player.IsDead);
            Assert.False(rival.IsDead);
            GameObject bonus = world.Find("BonusInfo");
            Assert.NotNull(bonus);
            Assert.Equal("NEAR MISS", bonus.GetComponent<Text>().text);
            // A near miss adds exactly three coins ahead of the skier in the band.
            Assert.Equal(coins + 3, prefabs.CurrentMiddleGroup.GetComponentsInChildren<CoinBehaviour>().Length);
        }

        [Fact]
        public void PassingEveryFlagOfABonusGateScoresPerfectAndDropsCoinsInLineWithTheLastFlag()
        {
            PlayerBehaviour player = StartRun();
            var score = SkiSingleton<ScoreController>.GetInstance();
            // The gate is placed 0.3 to the right and 2.5 below the skier, so its flags line up
            // with the skier's path.
            GameObject gate = PlaceOnSlope(score.bonusGatePrefabs[0], player.transform.position + new Vector3(0.3f, -2.5f, 0f));
            world.Do("wait 1.5");
            BonusGatePoint[] flags = gate.GetComponentsInChildren<BonusGatePoint>();
            // PERFECT needs every flag of the gate scored, not just some.
            Assert.All(flags, flag => Assert.True(flag.IsScored));
            Assert.Equal("PERFECT", world.Find("BonusInfo").GetComponent<Text>().text);
            // One coin for the first flag, more for the last two; those that land on a tree are cleared.
            float lastFlagX = flags.Last().transform.position.x;
            CoinBehaviour[] dropped = SkiSingleton<GameplayPrefabs>.GetInstance().CurrentMiddleGroup.GetComponentsInChildren<CoinBehaviour>()
                .Where(c => Mathf.Abs(c.transform.position.x - lastFlagX) < 0.01f && c.transform.position.y < gate.transform.position.y).ToArray();
            Assert.True(dropped.Length > 1, "the last flags drop coins as well");
        }

        [Fact]
        public void AStoneLetsTheCrashedSkierSlideToAStopACrackHoldsIt()
        {
            PlayerBehaviour player = StartRun();
            world.Do("wait 0.3");
            // Half a second ahead puts the stone where the skier will be, and the 0.7 wait lets it
            // reach it.
            PlaceOnSlope(SlopePrefab("Stone"), Ahead(player, 0.5f));
            world.Do("wait 0.7");
            Assert.True(player.IsDead);
            Assert.True(ResultsOpen());
            Rigidbody2D body = player.GetComponent<Rigidbody2D>();
            // After hitting a stone the body stays Dynamic, so the crashed skier keeps moving.
            Assert.Equal(RigidbodyType2D.Dynamic, body.bodyType);
            float y = player.transform.position.y;
            world.Do("wait 0.3");
            Assert.True(player.transform.position.y < y, "it slides on");
            // A drag of 1 slows the slide until the skier stops.
            Assert.Equal(1f, body.drag);

            world.Rest();
            // A fresh run is needed because the skier has already crashed on the stone.
            player = StartRun();
            world.Do("wait 0.3");
            PlaceOnSlope(SlopePrefab("Crack"), Ahead(player, 0.5f));
            world.Do("wait 0.7");
            Assert.True(player.IsDead);
            Assert.True(ResultsOpen());
            // A crack turns the body Static, so the position below does not change.
            Assert.Equal(RigidbodyType2D.Static, player.GetComponent<Rigidbody2D>().bodyType);
            y = player.transform.position.y;
            world.Do("wait 0.3");
            Assert.Equal(y, player.transform.position.y);
        }

        [Fact]
        public void RunningIntoARivalEndsBothInOneFight()
        {
            PlayerBehaviour player = StartRun();
            world.Do("wait 0.3");
            // The rival stands 0.6 seconds ahead of the skier, in its path, and barely moves.
            EnemyBehaviour rival = PlaceRival(Ahead(player, 0.6f));
            TextWriter console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try { world.Do("wait 1"); }
            finally { Console.SetOut(console); }

            Assert.True(player.IsDead);
            Assert.True(rival.IsDead);
            Assert.True(ResultsOpen());
            // Both end under the same parent, where the fight plays out.
            Assert.Same(player.transform.parent, rival.transform.parent);
            Assert.Null(player.GetComponent<Rigidbody2D>());
            // Both rigidbodies are removed, so neither is moved by physics after the fight.
            Assert.Null(rival.GetComponent<Rigidbody2D>());
            // The console is checked so the fight also has to run without throwing.
            Assert.DoesNotContain("Exception", log.ToString());
        }

        [Fact]
        public void ASkierOutOfTheMapCrashes()
        {
            PlayerBehaviour player = StartRun();
            world.Do("wait 0.3");
            // Moving the skier 30 to the right puts it outside the map.
            EngineHost.OnMainThread(() => player.transform.position += new Vector3(30f, 0f, 0f));
            world.Do("wait 0.5");
            Assert.True(player.IsDead);
            Assert.True(ResultsOpen());
        }

        [Fact]
        public void AnObjectPutBackInThePoolIsReusedAndStartsAgainWhereItIsPut()
        {
            PlayerBehaviour player = StartRun();
            world.Do("wait 0.3");
            GameObject tree = SlopePrefab("Tree");
            // At (50, 50) the tree is far from the skier's path, so nothing runs into it.
            GameObject first = PlaceOnSlope(tree, new Vector3(50f, 50f, 0f));
            world.Do("wait 0.1");
            Assert.Equal("Tree(Clone)", first.name);
            // Storing the tree in the pool switches it off and detaches it, as the checks below
            // show.
            EngineHost.OnMainThread(() => CollidersUtility.DestroyOrStoreInPool(first));
            Assert.False(first.activeSelf);
            Assert.Null(first.transform.parent);

            // Stored trees come back first come, first served; this one comes back before any new one is made.
            GameObject spawned = null;
            // Trees are placed 10 apart at x = 50, 60 and so on until the stored one comes back,
            // so they do not overlap each other.
            for (int i = 0; i < 20 && spawned != first; i++) spawned = PlaceOnSlope(tree, new Vector3(50f + 10f * i, 50f, 0f));
            Assert.Same(first, spawned);
            Assert.True(first.activeSelf);
            // The reused tree is placed under the current band like a new one.
            Assert.Same(SkiSingleton<GameplayPrefabs>.GetInstance().CurrentMiddleGroup.transform, first.transform.parent);

            // A tree put onto another one checks its place when it starts and goes back to the pool.
            world.Do("wait 0.1");
            // The new tree is placed at the first tree's position. When it starts it finds the
            // overlap, so it goes back to the pool while the first tree stays.
            GameObject other = PlaceOnSlope(tree, first.transform.position);
            world.Do("wait 0.1");
            Assert.True(first.activeSelf);
            Assert.False(other.activeSelf);
        }
    }
}
