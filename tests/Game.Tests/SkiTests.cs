using H.Common;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Gameconfig;
using H.Games.Ski2D.Gameplay.Characters.Player;
using H.Games.Ski2D.Gameplay.Score;
using H.Games.Ski2D.Prefabs;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("World")]
    public class SkiTests
    {
        readonly World world;
        public SkiTests(World world) { this.world = world; }

        // A fresh run, started as the starting pause's resume starts it (OnGamePaused(false)).
        PlayerBehaviour StartRun()
        {
            world.Do("load Ski2D");
            EngineHost.Run(0.5f);
            // Each listener in turn, so one that fails (the hub's overlay, until it lands) stops none of the others.
            foreach (System.Delegate listener in HCommon.Game.OnGamePaused.GetInvocationList())
                try { listener.DynamicInvoke(false, false); } catch (System.Reflection.TargetInvocationException) { }
            EngineHost.Step();
            return PlayerBehaviour.GetInstance();
        }

        [Fact]
        public void ARunSlidesDownhillAndScoresTheDistance()
        {
            PlayerBehaviour player = StartRun();
            Assert.True(player.AlreadyStarted);
            float y0 = player.transform.position.y;
            EngineHost.Run(1f);
            float y1 = player.transform.position.y;
            Assert.True(y1 < y0 - 1f, "the skier goes down the slope");

            var score = SkiSingleton<ScoreController>.GetInstance();
            float factor = SkiSingleton<SkiGameConfigController>.GetInstance().gameConfig.PointsToMetersFactor;
            Assert.Equal(Mathf.RoundToInt(Mathf.Abs(y1 * factor)), score.CurrentScore);
            Assert.True(score.CurrentScore > 0);
        }

        [Fact]
        public void SteeringPressTurnsTheSkierTheOtherWay()
        {
            PlayerBehaviour player = StartRun();
            EngineHost.Run(0.5f);
            float vx = player.GetComponent<Rigidbody2D>().velocity.x;
            Assert.True(vx > 0, "a new skier heads right");
            world.Do("down InputArea");
            EngineHost.Run(1f);
            world.Do("up InputArea");
            Assert.True(player.GetComponent<Rigidbody2D>().velocity.x < vx);
        }

        [Fact]
        public void BestScoreIsKeptOnlyWhenHigher()
        {
            StartRun();
            var gamestate = SkiSingleton<SkiGamestateController>.GetInstance();
            long best = gamestate.gamestate.GetBestScore();
            gamestate.TrySetBestScore(best + 10);
            Assert.Equal(best + 10, gamestate.gamestate.GetBestScore());
            gamestate.TrySetBestScore(best + 5);
            Assert.Equal(best + 10, gamestate.gamestate.GetBestScore());
        }

        [Fact(Skip = "needs the hub's gameplay overlay (HubScene, and DorraniaSoftCurrencyCounter.Field): GameStart throws without it and stops GameplayPrefabs.Start")]
        public void DifficultyGrowsWithSpawnsAndItsLevelIsSaved()
        {
            StartRun();
            EngineHost.Run(0.5f);
            var prefabs = SkiSingleton<GameplayPrefabs>.GetInstance();
            var gamestate = SkiSingleton<SkiGamestateController>.GetInstance();
            int saved = gamestate.gamestate.CollidersCount;
            // Three group prefabs unlock one every three spawns: nine spawns reach the last.
            for (int i = 0; i < 9; i++) prefabs.SpawnColliderGroup(-100f - 20f * i, false);
            Assert.Equal(System.Math.Max(saved, 3), gamestate.gamestate.CollidersCount);
            Assert.Equal(gamestate.gamestate.CollidersCount, HCommon.Save.GetGameSave<Ski2DSaveData>().CollidersCount);
        }

        [Fact(Skip = "needs the hub's gameplay overlay (HubScene): ContinueGame reads its score")]
        public void OneContinueARun()
        {
            StartRun();
            HCommon.Game.GameplayStart();
            Assert.True(HCommon.Game.CanContinue());
            HCommon.Game.ContinueGame();
            Assert.False(HCommon.Game.CanContinue());
            HCommon.Game.GameplayStart();
            Assert.True(HCommon.Game.CanContinue());
            world.Do("load Ski2D");
        }
    }
}
