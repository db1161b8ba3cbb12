/*
 * Fills a band with random obstacles drawn from a prefab list. The main pass spreads a random
 * number of objects across the walls' inner spawning range. Then the strips on each side, between
 * the map border and the inner range, each receive about a quarter of a second random count.
 * Spawning runs as coroutines and can wait between objects so that the shared per-frame spawn
 * budget in GameplayPrefabs is kept.
 */
using System.Collections;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Gameplay.Map;
using H.Games.Ski2D.Prefabs;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Colliders.Groups {

    [RequireComponent(typeof(BoxCollider2D))]
    public class GeneratedColliderGroup : ColliderGroupBase {

        [SerializeField]
        private GameObject[] objectPrefabs;
        [SerializeField]
        private int minObjectsCount;
        [SerializeField]
        private int maxObjectsCount;
        /// <summary>
        /// All of these are set in the inspector; objectPrefabs must be non-empty whenever any
        /// object is spawned.
        /// </summary>
        [SerializeField]
        private int sidesObjectsCount;
        [SerializeField]
        private int rowsToSpawn;
        [SerializeField]
        private int colsToSpawn;

        private Vector2 minPositions;
        private float[] rowsOffsets;

        private class SpawningCoordinates {
            public int row;
            public int col;

            public SpawningCoordinates(int row, int col) {
                this.row = row;
                this.col = col;
            }
        }

        /// <summary>
        /// Runs after the base class has widened the collider, so the bounds read here already span
        /// the map's width.
        /// </summary>
        protected override IEnumerator OnStarting() {
            var mapController = SkiSingleton<MapController>.GetInstance();
            var colliderBounds = GetComponent<BoxCollider2D>().bounds;
            minPositions = new Vector2(colliderBounds.min.x, colliderBounds.min.y);
            rowsOffsets = new float[rowsToSpawn];
            for (var i = 0; i < rowsOffsets.Length; ++i)  {
                rowsOffsets[i] = Random.Range(-minPositions.x, minPositions.x);
            }

            var wallsController = SkiSingleton<WallsCreator>.GetInstance();
            var spawningWidth = wallsController.innerSpawningRange.Max - wallsController.innerSpawningRange.Min;
            // The main area spans the inner range horizontally and the collider's full height
            // vertically.
            var rectArea = new Rect(wallsController.innerSpawningRange.Min, colliderBounds.min.y, spawningWidth, colliderBounds.size.y);
            // The int overload of Random.Range leaves out its upper bound, so the count runs from
            // minObjectsCount up to one less than maxObjectsCount.
            var objectsCount = Mathf.RoundToInt(Random.Range(minObjectsCount, maxObjectsCount));
            yield return StartCoroutine(SpawnChildCollidersOnArea(rectArea, objectsCount));

            // The sides are filled only once the main pass is done, because each pass is awaited
            // in turn.
            yield return StartCoroutine(SpawnSideColliders(colliderBounds, mapController, wallsController));
        }

        private IEnumerator SpawnSideColliders(Bounds colliderBounds, MapController mapController, WallsCreator wallsController) {
            // A fresh random count is scaled by a quarter and rounded; a draw of 12 gives 3. Both
            // sides get this same count.
            var sideObjectsCount = Mathf.RoundToInt(Random.Range(minObjectsCount, maxObjectsCount) * 0.25f);

            // The left strip runs from the map's left border to the start of the inner range; the
            // right strip mirrors it.
            var leftArea = new Rect(
                mapController.LeftMapBorder,
                colliderBounds.min.y,
                wallsController.innerSpawningRange.Min - mapController.LeftMapBorder,
                colliderBounds.size.y);
            yield return StartCoroutine(SpawnChildCollidersOnArea(leftArea, sideObjectsCount));

            var rightArea = new Rect(
                wallsController.innerSpawningRange.Max,
                colliderBounds.min.y,
                mapController.RightMapBorder - wallsController.innerSpawningRange.Max,
                colliderBounds.size.y);
            yield return StartCoroutine(SpawnChildCollidersOnArea(rightArea, sideObjectsCount));
        }

        /// <summary>
        /// Spawns one object per loop pass until the count reaches zero; a count of zero or less
        /// spawns nothing.
        /// </summary>
        private IEnumerator SpawnChildCollidersOnArea(Rect rectArea, int objectsCountToSpawn) {
            while (objectsCountToSpawn > 0) {
                if (!isFirstSpawningGroup) {
                    // Later groups pause here while this frame's spawn budget is used up; the
                    // first group spawns everything without waiting.
                    yield return new WaitWhile(() => gameplayPrefabs.ObjectsSpawnedThisFrame >= gameplayPrefabs.MaxObjectsSpawnPerFrame);
                }

                // The shared counter is raised before the spawn, so the budget counts this object
                // at once.
                gameplayPrefabs.IncreaseSpawnObjectCounter();

                var objectToSpawn = objectPrefabs[Random.Range(0, objectPrefabs.Length)];
                SpawnChildOnArea(objectToSpawn, rectArea);

                --objectsCountToSpawn;
            }
        }

        /// <summary>
        /// Returns every child that allows pooling to its pool; children that cannot be pooled are
        /// left in place under this group.
        /// </summary>
        public void StoreInPool() {
            var children = GetComponentsInChildren<IPoolingObject>();
            foreach (var child in children) {
                if (child.CanBeStoredInPool) {
                    child.StoreInPool();
                }
            }
        }
    }
}
