using System;
using H.Common;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Gameconfig;
using H.Games.Ski2D.Gameplay.Characters.Player;
using H.Games.Ski2D.Gameplay.Score;
using H.Games.Ski2D.Prefabs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game's jobs, taken as a player takes them; each test leaves the world at rest.</summary>
    [Collection("World")]
    public class SkiTests : IDisposable
    {
        readonly World world;
        public SkiTests(World world) { this.world = world; }

        public void Dispose() => world.Rest();

        // A fresh run, started as a player starts it: the starting pause's full-screen resume.
        PlayerBehaviour StartRun()
        {
            UnityEngine.Random.InitState(7);   // the same slope every run, so a test never meets a luckier or harder one
            world.Do("load Ski2D");
            world.Do("wait 0.5");
            world.Do("tap ResumeButton");
            return PlayerBehaviour.GetInstance();
        }

        // Lets the skier go unsteered until it crashes (a wall stops it within seconds).
        void WaitForCrash(PlayerBehaviour player)
        {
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
            Assert.True(y1 < y0 - 1f, "the skier goes down the slope");

            var score = SkiSingleton<ScoreController>.GetInstance();
            float factor = SkiSingleton<SkiGameConfigController>.GetInstance().gameConfig.PointsToMetersFactor;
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
            Assert.True(vx > 0, "a new skier heads right");
            world.Do("down InputArea");
            world.Do("wait 1");
            world.Do("up InputArea");
            Assert.True(player.GetComponent<Rigidbody2D>().velocity.x < vx);
        }

        [Fact]
        public void BestScoreIsKeptOnlyWhenHigher()
        {
            var gamestate = SkiSingleton<SkiGamestateController>.GetInstance();
            long best = gamestate.gamestate.GetBestScore();
            EngineHost.OnMainThread(() => gamestate.TrySetBestScore(best + 10));
            Assert.Equal(best + 10, gamestate.gamestate.GetBestScore());
            EngineHost.OnMainThread(() => gamestate.TrySetBestScore(best + 5));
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
            Assert.Equal(Math.Max(saved, 3), gamestate.gamestate.CollidersCount);
            Assert.Equal(gamestate.gamestate.CollidersCount, HCommon.Save.GetGameSave<Ski2DSaveData>().CollidersCount);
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
            Assert.Equal((before + 1).ToString(), world.Find("SoftCurrency").GetComponent<Text>().text);
        }

        [Fact]
        public void ACrashSavesTheBestScoreAndOneContinueARunRespawnsTheSkier()
        {
            PlayerBehaviour player = StartRun();
            WaitForCrash(player);
            Assert.Contains(Host.Program.OpenWindows(), w => w.name.StartsWith("WindowResult"));
            long best = HCommon.Save.GetGameSave<Ski2DSaveData>().GetBestScore();
            Assert.True(best >= SkiSingleton<ScoreController>.GetInstance().CurrentScore);

            world.Do("tap ContinueButton");
            world.Do("wait 4");
            Assert.DoesNotContain(Host.Program.OpenWindows(), w => w.name.StartsWith("WindowResult"));
            PlayerBehaviour respawned = PlayerBehaviour.GetInstance();
            Assert.NotSame(player, respawned);
            // The first tap is used up by the closing window, the next one starts the skier.
            world.Do("tap InputArea");
            world.Do("tap InputArea");
            Assert.True(respawned.AlreadyStarted);

            WaitForCrash(respawned);
            Assert.Null(world.Find("ContinueButton"));
            Assert.NotNull(world.Find("ShareButton"));
        }

        [Fact]
        public void PauseAndFocusLossStopTheSkierAndTheMusicFollows()
        {
            PlayerBehaviour player = StartRun();
            world.Do("wait 0.6");
            AudioSource music = world.Find("GameplayMusic").GetComponent<AudioSource>();
            Assert.True(music.isPlaying);

            world.Do("tap PauseButton");
            world.Do("wait 1");
            float y = player.transform.position.y;
            world.Do("wait 1");
            Assert.Equal(y, player.transform.position.y);
            Assert.False(music.isPlaying);

            world.Do("tap ResumeButton");
            world.Do("wait 0.6");
            Assert.True(player.transform.position.y < y);
            Assert.True(music.isPlaying);

            EngineHost.OnMainThread(() => EngineHost.BroadcastAll("OnApplicationFocus", false));
            world.Do("wait 1");
            Assert.Contains(Host.Program.OpenWindows(), w => w.name.StartsWith("WindowPause"));
            Assert.False(music.isPlaying);
        }
    }
}
