/*
 * Drives an AI skier that starts moving on awake and flips between left and right at random
 * intervals. SetVelocityLimits must come before SetStartingVelocity, because the starting velocity
 * reads those limits. On each unpaused frame the collider is enabled only while the enemy's x lies
 * inside the walls' inner spawning range. When a living player leaves its trigger, the enemy gives
 * a one-time near-miss bonus: a text and a cluster of coins spawned below the player.
 */
using UnityEngine;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Enums;
using H.Games.Ski2D.Prefabs;
using H.Games.Ski2D.Gameplay.Characters;
using H.Games.Ski2D.Gameplay.Score;
using H.Games.Ski2D.UserInterface;
using H.Games.Ski2D.Gameplay.Colliders;
using H.Games.Ski2D.Gameplay.Characters.Player;
using H.Games.Ski2D.Gameplay.Colliders.Objects;

namespace H.Games.Ski2D.Gameplay.Characters.Enemy
{
    public class EnemyBehaviour : CharacterBehaviour
    {
        /// <summary>
        /// Upper bound, in seconds, of the random wait between direction flips; each wait is drawn
        /// uniformly from 0 to this value.
        /// </summary>
        [SerializeField]
        private float timeToChangeDirection;
        [SerializeField]
        private float bonusCoinsSpawnDistance;
        [SerializeField]
        private float bonusCoinsSpawnRange;
        [SerializeField]
        private int bonusCoinsSpawnAmount;

        private Collider2D enemyCollider;
        private WallsCreator wallsCreator;
        private float timeToNextChangeDirection;
        /// <summary>
        /// Starts true and is cleared after the first near miss, so each enemy gives its bonus at
        /// most once.
        /// </summary>
        private bool hasBonus = true;

        protected override void OnAwake()
        {
            base.OnAwake();

            enemyCollider = GetComponent<Collider2D>();
            // Starts disabled; UpdateColliderStatus turns it on only once the enemy is inside the
            // inner spawning range.
            enemyCollider.enabled = false;

            wallsCreator = SkiSingleton<WallsCreator>.GetInstance();

            StartMoving();
        }

        public void SetVelocityLimits(MinMaxRange verticalSpeedRange, float maxHorizontalSpeed)
        {
            movement.verticalSpeedRange = verticalSpeedRange;

            movement.maxHorizontalSpeed = maxHorizontalSpeed;

            // The first flip comes after a random fraction of the full interval rather than a
            // whole one.
            timeToNextChangeDirection = Random.Range(0f, timeToChangeDirection);
        }

        /// <summary>
        /// Vertical speed is always downward: a random value from the range, halved unless the
        /// enemy enters from Top; e.g. range 2..4 gives -2..-4 from Top and -1..-2 otherwise.
        /// </summary>
        public void SetStartingVelocity(DirectionType startingDirection)
        {
            var rigidbody = GetComponent<Rigidbody2D>();

            rigidbody.velocity = new Vector2(GetStartingHorizontalVelocity(startingDirection),
                startingDirection == DirectionType.Top ? -movement.verticalSpeedRange.GetRandom() : -movement.verticalSpeedRange.GetRandom() * 0.5f);
        }

        /// <summary>
        /// Left gives a rightward speed and Right a leftward one, each between half and full
        /// maxHorizontalSpeed (max 4 gives 2..4 or -4..-2); any other direction gets 0..2, never
        /// leftward.
        /// </summary>
        private float GetStartingHorizontalVelocity(DirectionType startingDirection)
        {
            switch (startingDirection)
            {
                case DirectionType.Left: return Random.Range(0.5f * movement.maxHorizontalSpeed, 1f * movement.maxHorizontalSpeed);
                case DirectionType.Right: return -Random.Range(0.5f * movement.maxHorizontalSpeed, 1f * movement.maxHorizontalSpeed);
            }
            return Random.Range(0f, 0.5f * movement.maxHorizontalSpeed);
        }

        private void Update()
        {
            if (IsDead || uiController.IsPaused)
            {
                return;
            }

            // Runs before the CanMove check, so the collider follows the range even while the
            // enemy cannot move; the early return above freezes it when dead or paused.
            UpdateColliderStatus();

            if (CanMove && !uiController.IsPaused)
            {
                TryChangeDirection();
                UpdateMovement();
                movement.UpdateDriftVelocity();
                UpdateView();
            }
        }

        private void TryChangeDirection()
        {
            timeToNextChangeDirection -= Time.deltaTime;
            if (timeToNextChangeDirection <= 0f)
            {
                timeToNextChangeDirection = Random.Range(0f, timeToChangeDirection);
                movement.movementType = movement.movementType == GameplayInput.MovementType.MoveLeft ? GameplayInput.MovementType.MoveRight : GameplayInput.MovementType.MoveLeft;
            }
        }

        private void UpdateColliderStatus()
        {
            if (wallsCreator.innerSpawningRange.IsInRange(transform.position.x))
            {
                if (!enemyCollider.enabled)
                {
                    enemyCollider.enabled = true;
                }
            }
            else
            {
                if (enemyCollider.enabled)
                {
                    enemyCollider.enabled = false;
                }
            }
        }

        /// <summary>
        /// Fires when the player leaves this enemy's trigger while both are alive, which means it
        /// passed close by; text and coins are given once.
        /// </summary>
        private void OnTriggerExit2D(Collider2D other)
        {
            if (false == IsDead && hasBonus)
            {
                if (CollidersUtility.IsCollidingPlayer(other))
                {
                    if (false == other.GetComponent<PlayerBehaviour>().IsDead)
                    {
                        ShowBonusText();
                        SpawnCoins(other.gameObject);

                        hasBonus = false;
                    }
                }
            }
        }

        private void ShowBonusText()
        {
            var uiController = SkiSingleton<GameplayUIController>.GetInstance();
            uiController.ShowBonus("NEAR MISS");
        }

        private void SpawnCoins(GameObject player)
        {
            var scoreController = SkiSingleton<ScoreController>.GetInstance();
            var prefabs = SkiSingleton<GameplayPrefabs>.GetInstance();

            var playerPosition = player.transform.position;
            // Example: a player at (2, 10) with distance 5 and range 1 puts each coin at x in 1..3
            // and y in 4..6, at the player's z.
            var middlePosition = playerPosition.y - bonusCoinsSpawnDistance;

            for (int coin = 0; coin < bonusCoinsSpawnAmount; coin++)
            {
                var spawningPosition = new Vector3(
                    Random.Range(playerPosition.x - bonusCoinsSpawnRange, playerPosition.x + bonusCoinsSpawnRange),
                    Random.Range(middlePosition - bonusCoinsSpawnRange, middlePosition + bonusCoinsSpawnRange),
                    playerPosition.z);

                var coinObject = prefabs.SpawnObject(scoreController.coinPrefab, prefabs.CurrentMiddleGroup.transform, spawningPosition);
                coinObject.GetComponent<CoinBehaviour>().canBeDestroyedOnSpawning = true;
            }
        }
    }
}
