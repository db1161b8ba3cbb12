/*
 * Base behaviour for a band of obstacles that spans the map's width. Its Start waits until the map
 * size is known, widens the box collider to the map borders and runs the subclass's OnStarting
 * coroutine. After that it places a random bonus gate and coin, unless this is the first group.
 * When a living player first enters the band, the group spawns the next band below its own bottom
 * edge, marks itself as the current middle group, asks for an enemy and raises the player's speed.
 */
using System.Collections;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Gameplay.Characters.Enemy;
using H.Games.Ski2D.Gameplay.Characters.Player;
using H.Games.Ski2D.Gameplay.Colliders.Objects;
using H.Games.Ski2D.Gameplay.Map;
using H.Games.Ski2D.Gameplay.Score;
using H.Games.Ski2D.Prefabs;
using H.Games.Ski2D.Tags;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Colliders.Groups {

    public abstract class ColliderGroupBase : MonoBehaviour {

        protected GameplayPrefabs gameplayPrefabs;
        /// <summary>
        /// Makes the trigger logic run at most once per group, even if the player enters again.
        /// </summary>
        private bool alreadySpawnNextGroup;

        /// <summary>
        /// Must be set through SetFirstSpawningFlag before Start resumes past its waits; subclasses
        /// also read it to skip their per-frame spawn limit.
        /// </summary>
        protected bool isFirstSpawningGroup;

        private IEnumerator Start() {
            gameplayPrefabs = SkiSingleton<GameplayPrefabs>.GetInstance();

            var mapController = SkiSingleton<MapController>.GetInstance();
            // The borders read below are only meaningful once the map controller reports its size
            // as calculated.
            yield return new WaitWhile(() => !mapController.SizeCalculated);

            var collider = GetComponent<BoxCollider2D>();
            // Only the width changes; the collider's height stays as authored, so the band keeps
            // its vertical extent.
            ScaleColliderToScreen(mapController, collider);

            // Bonuses are placed after the subclass has finished spawning its obstacles, so that
            // their overlap checks can see those obstacles.
            yield return StartCoroutine(OnStarting());

            // The first group gets no gate or coin.
            if (!isFirstSpawningGroup) {
                SpawnBonuses(collider);
            }
        }

        protected abstract IEnumerator OnStarting();

        public void SetFirstSpawningFlag(bool isFirstSpawningGroup) {
            this.isFirstSpawningGroup = isFirstSpawningGroup;
        }

        private void ScaleColliderToScreen(MapController mapController, BoxCollider2D collider) {
            collider.size = new Vector2(mapController.RightMapBorder - mapController.LeftMapBorder, collider.size.y);
        }

        private void SpawnBonuses(BoxCollider2D collider) {
            var colliderBounds = collider.bounds;
            var scoreController = SkiSingleton<ScoreController>.GetInstance(); 
            if (scoreController.ShouldSpawnBonusGate()) {
                var randomGatePrefab = scoreController.bonusGatePrefabs[Random.Range(0, scoreController.bonusGatePrefabs.Length)];
                SpawnBonusGate(randomGatePrefab, colliderBounds);
            }

            if (scoreController.ShouldSpawnCoin()) {
                var wallsController = SkiSingleton<WallsCreator>.GetInstance();
                var spawningWidth = wallsController.innerSpawningRange.Max - wallsController.innerSpawningRange.Min;
                // The coin area covers the inner range minus a 5% margin on each side; for an
                // inner range from -5 to 5 (width 10) the area runs from -4.5 to 4.5.
                var rectArea = new Rect(
                    wallsController.innerSpawningRange.Min + spawningWidth * 0.05f,
                    colliderBounds.min.y,
                    spawningWidth * 0.9f,
                    colliderBounds.size.y);

                var spawnedObject = SpawnChildOnArea(scoreController.coinPrefab, rectArea);
                // Setting the flag lets the coin remove itself if it lands on another collider,
                // rather than removing what it overlaps.
                spawnedObject.GetComponent<CoinBehaviour>().canBeDestroyedOnSpawning = true;
            }
        }

        protected GameObject SpawnChildOnArea(GameObject prefab, Rect rectArea) {
            // The point is drawn uniformly inside the rectangle at z = 0 and the object is
            // parented to this group.
            var centerPosition = new Vector3(Random.Range(rectArea.min.x, rectArea.max.x), Random.Range(rectArea.min.y, rectArea.max.y), 0);
            return gameplayPrefabs.SpawnObject(prefab, transform, centerPosition);
        }

        private void SpawnBonusGate(GameObject gatePrefab, Bounds bounds) {
            var wallsController = SkiSingleton<WallsCreator>.GetInstance();
            var innerRange = wallsController.innerSpawningRange;
            // x is drawn anywhere in the inner range and y anywhere in the band; the gate's width
            // is then corrected below.
            var spawnPosition = new Vector3(Random.Range(innerRange.Min, innerRange.Max), Random.Range(bounds.min.y, bounds.max.y), transform.position.z);
            var gateObject = Instantiate(gatePrefab, spawnPosition, Quaternion.identity);
            gateObject.transform.SetParent(transform);

            var gateBounds = gateObject.GetComponent<Collider2D>().bounds;
            // If the left edge sticks out, the gate is centred half its width from Min so that its
            // left edge sits on Min; otherwise the same is done for the right edge against Max.
            if (!innerRange.IsInRange(gateBounds.min.x)) {
                gateObject.transform.position = new Vector3(innerRange.Min + gateBounds.size.x * 0.5f, gateObject.transform.position.y, gateObject.transform.position.z);
            } else if (!innerRange.IsInRange(gateBounds.max.x)) {
                gateObject.transform.position = new Vector3(innerRange.Max - gateBounds.size.x * 0.5f, gateObject.transform.position.y, gateObject.transform.position.z);
            }
        }

        private void OnTriggerEnter2D(Collider2D other) {
            // The flag check comes first, so a group that has already spawned its successor
            // ignores later entries.
            if (!alreadySpawnNextGroup && other.gameObject.CompareTag(TagManager.tags[TagType.Player]) && !other.gameObject.GetComponent<PlayerBehaviour>().IsDead) {
                CreateNextSpawner();

                var gameplayPrefabsController = SkiSingleton<GameplayPrefabs>.GetInstance();
                // Coins spawned by bonus gates are parented to whichever group is stored here.
                gameplayPrefabsController.CurrentMiddleGroup = gameObject;

                var enemiesController = SkiSingleton<EnemiesController>.GetInstance();
                enemiesController.TrySpawnEnemy();

                IncreasePlayerVelocity(other.gameObject);
                alreadySpawnNextGroup = true;
            }
        }

        private void CreateNextSpawner() {
            var gameplayPrefabsController = SkiSingleton<GameplayPrefabs>.GetInstance();
            var collider = GetComponent<BoxCollider2D>();
            // The next group is placed at this collider's bottom edge and is never flagged as the
            // first group.
            gameplayPrefabsController.SpawnColliderGroup(collider.bounds.min.y, false);
        }

        private void IncreasePlayerVelocity(GameObject playerObject) {
            var playerMovement = playerObject.GetComponent<PlayerMovement>();
            playerMovement.IncreaseVelocityByStep();
        }
    }
}
