/*
 * Once the map size is known, turns the two deviation fractions into an inner and an outer
 * horizontal range, sets WallsCalculated (which GameplayPrefabs waits on), and spawns one wall on
 * each side. SpawnWall moves a requested x into the band between the outer and inner ranges on the
 * wall's side. It then reuses a stored wall or instantiates a prefab, and lowers the wall by half
 * its collider height. StoreWall hands walls back for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Enums;
using H.Games.Ski2D.Gameplay.Colliders.Objects;
using H.Games.Ski2D.Gameplay.Map;
using UnityEngine;

namespace H.Games.Ski2D.Prefabs
{
    public class WallsCreator : SkiSingleton<WallsCreator>
    {
        [SerializeField]
        private GameObject[] prefabs;
        [SerializeField]
        private int storedWallsBufferSize;
        private MapController mapController;
        [SerializeField]
        private MinMaxRange spawningDeviationRange;

        [HideInInspector]
        public MinMaxRange innerSpawningRange;
        [HideInInspector]
        public MinMaxRange outerSpawningRange;

        /// <summary>
        /// Setting the range recomputes both spawning ranges at once, fetching the MapController
        /// itself if Start has not stored it yet.
        /// </summary>
        public MinMaxRange SpawningDeviationRange
        {
            get { return spawningDeviationRange; }
            set
            {
                spawningDeviationRange = value;
                if (mapController == null)
                {
                    mapController = MapController.GetInstance();
                }
                CalculateSpawningRange(mapController);
            }
        }

        private readonly List<GameObject> storedWalls = new List<GameObject>();
        private bool wallsCalculated;

        public bool WallsCalculated
        {
            get { return wallsCalculated; }
        }

        private IEnumerator Start()
        {
            mapController = MapController.GetInstance();
            yield return new WaitWhile(() => !mapController.SizeCalculated);
            CalculateSpawningRange(mapController);
            SpawnStartingWalls(mapController);
        }

        /// <summary>
        /// With borders -5 and 5 (width 10), Max 0.3 and Min 0.1 give an inner range of -2 to 2 and
        /// an outer range of -4 to 4, so left walls sit between -4 and -2 and right walls between 2
        /// and 4.
        /// </summary>
        private void CalculateSpawningRange(MapController mapController)
        {
            float mapWidth = mapController.RightMapBorder - mapController.LeftMapBorder;
            float innerDeviationAmount = mapWidth * spawningDeviationRange.Max;
            innerSpawningRange = new MinMaxRange(
                mapController.LeftMapBorder + innerDeviationAmount, 
                mapController.RightMapBorder - innerDeviationAmount);

            float outerDeviationAmount = mapWidth * spawningDeviationRange.Min;
            outerSpawningRange = new MinMaxRange(
                mapController.LeftMapBorder + outerDeviationAmount,
                mapController.RightMapBorder - outerDeviationAmount);
            wallsCalculated = true;
        }

        private void SpawnStartingWalls(MapController mapController)
        {
            // Both starting walls sit at the top of the camera view, the left one randomly between
            // outer.Min and inner.Min and the right one between inner.Max and outer.Max.
            SpawnWall(new Vector3(
                Random.Range(outerSpawningRange.Min, innerSpawningRange.Min), 
                mapController.TopOfCameraView, 
                0f), 
                DirectionType.Left);

            SpawnWall(new Vector3(
                Random.Range(innerSpawningRange.Max, outerSpawningRange.Max),
                mapController.TopOfCameraView,
                0f), 
                DirectionType.Right);
        }

        public void SpawnWall(Vector3 position, DirectionType direction)
        {
            Vector3 correctPosition = GetCorrectSpawningPosition(position, direction);
            GameObject wallObject = CreateWallObject(correctPosition);
            WallSpawner wallSpawner = wallObject.GetComponentInChildren<WallSpawner>();
            wallSpawner.direction = direction;
            // The wall is lowered by half its collider bounds height after placement, so for a
            // collider centred on its transform the top edge ends at the requested y.
            Bounds wallBounds = wallObject.GetComponent<Collider2D>().bounds;
            Vector3 wallPosition = wallObject.transform.position;
            wallObject.transform.position = new Vector3(
                wallPosition.x, 
                wallPosition.y - (wallBounds.size.y * 0.5f), 
                wallPosition.z);
        }

        /// <summary>
        /// Outside the outer range, x snaps to that range's edge on the wall's side; inside the
        /// inner range, it snaps to the inner edge on that side. With the ranges above, a left wall
        /// at -4.5 moves to -4, at 0 moves to -2, and at -3 stays.
        /// </summary>
        private Vector3 GetCorrectSpawningPosition(Vector3 sourcePosition, DirectionType direction)
        {
            float correctX = sourcePosition.x;
            if (!outerSpawningRange.IsInRange(correctX))
            {
                if (direction == DirectionType.Left)
                {
                    correctX = outerSpawningRange.Min;
                }
                else
                {
                    correctX = outerSpawningRange.Max;
                }
            }
            else if (innerSpawningRange.IsInRange(correctX))
            {
                if (direction == DirectionType.Left)
                {
                    correctX = innerSpawningRange.Min;
                }
                else
                {
                    correctX = innerSpawningRange.Max;
                }
            }
            return new Vector3(correctX, sourcePosition.y, 0f);
        }

        private GameObject CreateWallObject(Vector3 position)
        {
            // Stored walls are reused only once their count reaches storedWallsBufferSize, picked
            // at random and with their WallSpawner reset; below that count a random prefab is
            // instantiated.
            if (storedWalls.Count >= storedWallsBufferSize)
            {
                int randIndex = Random.Range(0, storedWalls.Count);
                GameObject wallObject = storedWalls[randIndex];
                storedWalls.RemoveAt(randIndex);
                wallObject.transform.position = position;
                WallSpawner wallSpawner = wallObject.GetComponentInChildren<WallSpawner>();
                wallSpawner.Reset();
                return wallObject;
            }
            GameObject wallPrefab = prefabs[Random.Range(0, prefabs.Length)];
            return Instantiate(wallPrefab, position, Quaternion.identity);
        }

        /// <summary>
        /// Only records the wall for reuse; the object is not deactivated or moved here.
        /// </summary>
        public void StoreWall(GameObject wallObject)
        {
            storedWalls.Add(wallObject);
        }
    }
}
