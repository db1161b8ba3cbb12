/*
 * Singleton that spawns enemy skiers by chance. TrySpawnEnemy rolls spawningChance, picks a random
 * spawning range and a screen point in it, and shows a warning arrow. It then starts a coroutine
 * that waits spawningDelay in unpaused time before placing a random enemy prefab there. Each enemy
 * gets the player's speed limits scaled by one random factor, and a starting velocity from the
 * range's direction.
 */
using UnityEngine;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.UserInterface;
using H.Games.Ski2D.Gameplay.Cameras;
using H.Games.Ski2D.Enums;
using System.Collections;
using H.Games.Ski2D.Prefabs;
using H.Games.Ski2D.Gameplay.Characters.Player;

namespace H.Games.Ski2D.Gameplay.Characters.Enemy
{
	public class EnemiesController : SkiSingleton<EnemiesController>
	{
		[System.Serializable]
		public class EnemiesSpawningRange
		{
			/// <summary>
			/// Given in fractions of the screen; multiplied by its width and height to get pixel
			/// coordinates.
			/// </summary>
			public Rect range;
			public DirectionType direction;
		}

		[SerializeField]
		private EnemiesSpawningRange[] spawningRanges;
		[SerializeField]
		private float spawningChance;
		[SerializeField]
		private float spawningDelay;
		[SerializeField]
		private GameObject[] enemiesPrefabs;

		[SerializeField]
		private MinMaxRange velocityFactorDeviation;

		private GameplayUIController uiController;

		public void TrySpawnEnemy()
		{
			if (!ShouldSpawnEnemy())
				return;

			EnemiesSpawningRange spawningRange = spawningRanges[Random.Range(0, spawningRanges.Length)];
			// A range of x 0.2 to 0.4 on a screen 1000 pixels wide gives an x between 200 and 400.
			Vector2 spawningPoint = new Vector2(Random.Range(spawningRange.range.min.x, spawningRange.range.max.x) * Screen.width, Random.Range(spawningRange.range.min.y, spawningRange.range.max.y) * Screen.height);

			if(uiController == null)
				uiController = SkiSingleton<GameplayUIController>.GetInstance();

			uiController.ShowArrow(spawningPoint, spawningRange.direction, spawningDelay);
			StartCoroutine(SpawnEnemyWithDelay(spawningDelay, spawningPoint, spawningRange.direction));
		}

		private bool ShouldSpawnEnemy()
		{
			return Mathematica.IsInRandomRoll(spawningChance, 100f);
		}

		private IEnumerator SpawnEnemyWithDelay(float delay, Vector2 screenPoint, DirectionType startingDirection)
		{
			float currentWaitingTime = 0;
			// Time only accumulates while the UI is not paused, so a pause lengthens the wait.
			while (currentWaitingTime < delay)
			{
				if (!uiController.IsPaused)
				{
					currentWaitingTime += Time.deltaTime;
				}
				yield return null;
			}

			var mainCamera = SkiSingleton<GameplayCamera>.GetInstance().GetComponent<Camera>();
			// The z value is the camera's distance along its view, so for a camera at negative z
			// looking along +z the point lands on the z = 0 plane.
			var spawningPoint = mainCamera.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, -mainCamera.transform.position.z));
			GameplayPrefabs prefabsController = SkiSingleton<GameplayPrefabs>.GetInstance();

			GameObject enemyPrefab = enemiesPrefabs[Random.Range(0, enemiesPrefabs.Length)];
			GameObject enemyObject = Object.Instantiate(enemyPrefab, spawningPoint, Quaternion.identity);
			// Parented to the current middle group, the same group that holds fight objects and
			// released ice trails.
			enemyObject.transform.SetParent(prefabsController.CurrentMiddleGroup.transform);
			var enemyBehaviour = enemyObject.GetComponent<EnemyBehaviour>();

			// One factor scales all three limits. A factor of 0.9 with a player range of 5 to 20
			// and a max horizontal speed of 8 gives 4.5 to 18 and 7.2.
			float velocityFactor = velocityFactorDeviation.GetRandom();
			var playerBehaviour = Player.PlayerBehaviour.GetInstance();
			var playerMovement = playerBehaviour.movement;

			enemyBehaviour.SetVelocityLimits(new MinMaxRange(playerMovement.verticalSpeedRange.Min * velocityFactor, playerMovement.verticalSpeedRange.Max * velocityFactor), playerMovement.maxHorizontalSpeed * velocityFactor);
			enemyBehaviour.SetStartingVelocity(startingDirection);
		}
	}
}
