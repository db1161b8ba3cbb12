/*
 * Creates the player on Awake, then in Start waits until the map size and the wall ranges are
 * calculated before placing the first collider group and a personal-record line. Collider groups
 * are kept in a first-in-first-out queue capped at maxSpawnedColliders. Each spawn counts down
 * toward letting one more entry of the colliders array be picked at random. A separate name-keyed
 * pool lets StoreObject deactivate objects and SpawnObject reuse them before instantiating new
 * ones. Per-frame spawn and process counters are reset in every Update and raised by callers
 * through the two Increase methods.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using H.Common;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Gameconfig;
using H.Games.Ski2D.Gameplay.Cameras;
using H.Games.Ski2D.Gameplay.Colliders.Groups;
using H.Games.Ski2D.Gameplay.Map;
using H.Games.Ski2D.Gameplay.Score;
using UnityEngine;

namespace H.Games.Ski2D.Prefabs
{
    public class GameplayPrefabs : SkiSingleton<GameplayPrefabs>
    {
        private const string PREFABS_NAME_PATTERN = "{0}(Clone)";

        public GameObject player;
        /// <summary>
        /// Falls back to the oldest group still in the queue when no middle group was set;
        /// Queue.Peek throws InvalidOperationException if no group has been spawned yet.
        /// </summary>
        public GameObject CurrentMiddleGroup
        {
            get
            {
                if (currentMiddleGroup == null)
                {
                    return spawnedColliders.Peek();
                }
                return currentMiddleGroup;
            }
            set { currentMiddleGroup = value; }
        }

        public int MaxObjectsSpawnPerFrame
        {
            get { return maxObjectsSpawnPerFrame; }
        }

        public int MaxObjectsProcessedPerFrame
        {
            get { return maxObjectsProcessedPerFrame; }
        }

        /// <summary>
        /// Set to zero in each Update by ClearObjectsSpawners and raised only through
        /// IncreaseSpawnObjectCounter and IncreaseProcessObjectCounter.
        /// </summary>
        [HideInInspector]
        public int ObjectsSpawnedThisFrame { get; private set; }

        [HideInInspector]
        public int ObjectsProcessedThisFrame { get; private set; }

        public Prefabs.Items.ScarfPrefabs scarfs;
        public Texture2D[] suitsTextures;

        private SkiGamestateController gamestateController;
        private readonly Queue<GameObject> spawnedColliders = new Queue<GameObject>();
        [SerializeField]
        private GameObject personalRecordPrefab;
        [SerializeField]
        private GameObject[] colliders;
        [SerializeField]
        private int maxSpawnedColliders;
        private GameObject currentMiddleGroup;
        [HideInInspector]
        public GameObject lastGroup;

        [SerializeField]
        private int spawnsCountToIncreaseDifficult;
        private int spawnsLeftToIncreaseDifficult;

        [SerializeField]
        private int maxObjectsSpawnPerFrame;
        [SerializeField]
        private int maxObjectsProcessedPerFrame;

        /// <summary>
        /// Exclusive upper bound for the random index into colliders, so while it is 1 only
        /// colliders[0] can be chosen; it grows by one at each difficulty step, up to
        /// colliders.Length.
        /// </summary>
        private int collidersPrefabsCount = 1;

        /// <summary>
        /// Keyed by the stored instance's name; Instantiate names copies "&lt;prefab
        /// name&gt;(Clone)", which GetPrefabName rebuilds so SpawnObject can find them.
        /// </summary>
        private Dictionary<string, Queue<GameObject>> prefabsPool =
            new Dictionary<string, Queue<GameObject>>();

        private void Awake()
        {
            DOTween.Init();
            spawnsLeftToIncreaseDifficult = spawnsCountToIncreaseDifficult;
            CreatePlayer();
        }

        private IEnumerator Start()
        {
            StartCoroutine(PrepareCoins());
            HCommon.Game.GameStart();
            WallsCreator wallsCreator = WallsCreator.GetInstance();
            MapController mapController = MapController.GetInstance();
            // The first group's position and the gamestate lookup below are only used once both
            // the map size and the wall ranges report they are ready.
            yield return new WaitWhile(() => !mapController.SizeCalculated || !wallsCreator.WallsCalculated);
            gamestateController = SkiGamestateController.GetInstance();
            // A saved colliders count above the current one zeroes the countdown so spawns catch
            // up one step each; with a saved 3, the first spawn raises the count to 2 and zeroes
            // it again, the second raises it to 3 and restarts the normal countdown.
            if (gamestateController.gamestate.CollidersCount > collidersPrefabsCount)
            {
                spawnsLeftToIncreaseDifficult = 0;
            }
            SpawnColliderGroup(GetFirstColliderGroupPosition(), true);
            SkiGameConfigController gameconfigController = SkiGameConfigController.GetInstance();
            // Best score divided by the points-to-meters factor gives a distance, and
            // SpawnPersonalRecordLine places the line at y equal to minus that distance, or places
            // nothing if it is 0 or less.
            SpawnPersonalRecordLine(
                gamestateController.gamestate.GetBestScore() / gameconfigController.gameConfig.PointsToMetersFactor);
        }

        private IEnumerator PrepareCoins()
        {
            GameObject coinPrefab = ScoreController.GetInstance().coinPrefab;
            var coinsSpawned = new List<GameObject>();
            // Pre-creates 35 coins at far-off spots (x = 0, 1000, 2000 and so on) and, once a
            // frame has passed, puts them all in the pool for later SpawnObject calls.
            for (int i = 0; i < 35; i++)
            {
                coinsSpawned.Add(SpawnObject(coinPrefab, null, new Vector3(1000f * i, 1000f, 1000f)));
            }
            yield return null;
            foreach (GameObject coin in coinsSpawned)
            {
                StoreObject(coin);
            }
        }

        private void SpawnPersonalRecordLine(float record)
        {
            if (record > 0f)
            {
                Instantiate(personalRecordPrefab, new Vector3(0f, -record, 0f), Quaternion.identity);
            }
        }

        private void Update()
        {
            ClearObjectsSpawners();
        }

        private void ClearObjectsSpawners()
        {
            ObjectsSpawnedThisFrame = 0;
            ObjectsProcessedThisFrame = 0;
        }

        public void IncreaseProcessObjectCounter()
        {
            ObjectsProcessedThisFrame++;
        }

        public void IncreaseSpawnObjectCounter()
        {
            ObjectsSpawnedThisFrame++;
        }

        private void CreatePlayer()
        {
            Instantiate(player, Vector3.zero, Quaternion.identity);
        }

        private float GetFirstColliderGroupPosition()
        {
            GameplayCamera gameplayCamera = GameplayCamera.GetInstance();
            Camera camera = gameplayCamera.GetComponent<Camera>();
            // The first group's y is half the camera's z; for a camera at z = -10 it spawns at y =
            // -5.
            return camera.transform.position.z * .5f;
        }

        public void SpawnColliderGroup(float positionY, bool isFirstSpawningGroup)
        {
            Vector3 spawningPosition = new Vector3(0, positionY, 0);
            // Random.Range with int arguments excludes the upper bound, so the index runs from 0
            // to collidersPrefabsCount - 1.
            GameObject currentColliderGroup = colliders[Random.Range(0, collidersPrefabsCount)];
            GameObject newCollider = Instantiate(currentColliderGroup, spawningPosition, Quaternion.identity);
            spawnedColliders.Enqueue(newCollider);
            lastGroup = newCollider;
            ColliderGroupBase groupBase = newCollider.GetComponent<ColliderGroupBase>();
            groupBase.SetFirstSpawningFlag(isFirstSpawningGroup);
            // Every spawnsCountToIncreaseDifficult spawns the choice widens by one prefab, clamped
            // to colliders.Length, and the saved count is raised with SetCollidersCount whenever
            // the current count passes it.
            spawnsLeftToIncreaseDifficult--;
            if (spawnsLeftToIncreaseDifficult <= 0)
            {
                spawnsLeftToIncreaseDifficult = spawnsCountToIncreaseDifficult;
                collidersPrefabsCount = Mathf.Clamp(collidersPrefabsCount + 1, 1, colliders.Length);

                if (gamestateController.gamestate.CollidersCount > collidersPrefabsCount)
                {
                    spawnsLeftToIncreaseDifficult = 0;
                }
                else if (gamestateController.gamestate.CollidersCount < collidersPrefabsCount)
                {
                    gamestateController.SetCollidersCount(collidersPrefabsCount);
                }
            }
            // Trimming runs after the enqueue, so the queue never keeps more than
            // maxSpawnedColliders groups once this returns.
            ClearUnnecessaryColliders();
        }

        private void ClearUnnecessaryColliders()
        {
            // Oldest groups go first; groups carrying GeneratedColliderGroup get StoreInPool
            // called before the object is destroyed.
            while (spawnedColliders.Count > maxSpawnedColliders)
            {
                GameObject collider = spawnedColliders.Dequeue();
                GeneratedColliderGroup generatedColliderGroupComponent = collider.GetComponent<GeneratedColliderGroup>();
                if (generatedColliderGroupComponent != null)
                {
                    generatedColliderGroupComponent.StoreInPool();
                }
                Destroy(collider);
            }
        }

        /// <summary>
        /// The pool key is the instance's current name, so an object renamed after spawning is
        /// filed under its new name and will not be found by SpawnObject for its prefab.
        /// </summary>
        public void StoreObject(GameObject spawnedObject)
        {
            if (!prefabsPool.ContainsKey(spawnedObject.name))
            {
                prefabsPool.Add(spawnedObject.name, new Queue<GameObject>());
            }
            prefabsPool[spawnedObject.name].Enqueue(spawnedObject);
            spawnedObject.transform.SetParent(null);
            spawnedObject.SetActive(false);
        }

        /// <summary>
        /// A reused object gets the new parent, world position and a unit scale, is activated, and
        /// then has its IPoolingObject handlers notified; freshly instantiated objects are not
        /// notified.
        /// </summary>
        public GameObject SpawnObject(GameObject prefab, Transform parent, Vector3 position)
        {
            string prefabName = GetPrefabName(prefab);
            if (prefabsPool.ContainsKey(prefabName) && prefabsPool[prefabName].Count > 0)
            {
                GameObject objectToSpawn = prefabsPool[prefabName].Dequeue();
                objectToSpawn.transform.SetParent(parent);
                objectToSpawn.transform.position = position;
                objectToSpawn.transform.localScale = Vector3.one;
                objectToSpawn.SetActive(true);
                RestoringFromPoolProcess(objectToSpawn);
                return objectToSpawn;
            }
            GameObject spawnedObject = Instantiate(prefab, parent);
            spawnedObject.transform.position = position;
            return spawnedObject;
        }

        private string GetPrefabName(GameObject prefab)
        {
            return string.Format(PREFABS_NAME_PATTERN, prefab.name);
        }

        private void RestoringFromPoolProcess(GameObject objectRestored)
        {
            // Runs after SetActive(true), because GetComponentsInChildren skips components on
            // inactive objects by default.
            IPoolingObject[] onRestoreHandlers = objectRestored.GetComponentsInChildren<IPoolingObject>();
            foreach (IPoolingObject onRestoreHandler in onRestoreHandlers)
            {
                onRestoreHandler.OnRestoreFromPool();
            }
        }

        /// <summary>
        /// Reports the game as ended when the application pauses and as started again when it
        /// resumes, matching the GameStart call in Start.
        /// </summary>
        private void OnApplicationPause(bool isPaused)
        {
            if (isPaused)
            {
                HCommon.Game.GameEnded();
            }
            else
            {
                HCommon.Game.GameStart();
            }
        }
    }
}
