/*
 * Player-specific crash handling. Tree hits play CrashTree; Stone, Wall, Crack and Character play
 * CrashStone; other types are silent. On death, after the base animation starts, it records the
 * crash position for the respawn sequence and changes the hierarchy layer. It then submits the
 * current score as a best-score candidate, opens the result window and plays the Death sound 0.3
 * seconds later.
 */
using UnityEngine;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Gameplay.Sounds;
using H.Games.Ski2D.Gameconfig;
using H.Games.Ski2D.Gameplay.Colliders;
using H.Games.Ski2D.Gameplay.Score;
using H.Games.Ski2D.UserInterface;
using H.Games.Ski2D.Extensions;
using H.Games.Ski2D.Tags;

namespace H.Games.Ski2D.Gameplay.Characters
{
    public class PlayerCollisionController : CharacterCollisionController
    {
        private SoundsController soundsController;

        protected override void OnStart()
        {
            base.OnStart();

            // Cached in OnStart; PlayCollisionSound and StartDeadAnimation rely on it being set.
            soundsController = SkiSingleton<SoundsController>.GetInstance();
        }

        protected override void PlayCollisionSound(CollisionType type)
        {
            switch (type)
            {
                case CollisionType.Tree:
                    {
                        soundsController.PlaySound(SoundType.CrashTree);
                        break;
                    }

                case CollisionType.Stone:
                case CollisionType.Wall:
                case CollisionType.Crack:
                case CollisionType.Character:
                    {
                        soundsController.PlaySound(SoundType.CrashStone);
                        break;
                    }
            }
        }

        protected override void StartDeadAnimation(CollisionType type)
        {
            base.StartDeadAnimation(type);

            ProcessPlayerCollision();

            soundsController.PlaySoundWithDelay(SoundType.Death, 0.3f);
        }

        private void ProcessPlayerCollision()
        {
            // PlayerRespawnController reads this to place the respawn plow on the crash row.
            collisionPoint = transform.position;

            // Moves the hierarchy to layer 0, passing TopCollider as a second argument.
            gameObject.SetLayerInChildren(0, LayerMask.NameToLayer(LayersManager.layers[LayersType.TopCollider]));

            var gamestateController = SkiSingleton<SkiGamestateController>.GetInstance();
            var scoreController = SkiSingleton<ScoreController>.GetInstance();
            gamestateController.TrySetBestScore(scoreController.CurrentScore);

            var uiController = SkiSingleton<GameplayUIController>.GetInstance();
            uiController.OpenResultWindow();
        }
    }
}
