/*
 * Chains wall segments. Once this spawner is at or above the bottom of the camera view, it asks
 * the walls creator for the next wall at a random x along the bottom edge of the parent collider's
 * bounds. Once it is at or above the top of the view, it hands its parent wall back to the walls
 * creator to be stored. Reset re-arms spawning for a reused wall.
 */
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Enums;
using H.Games.Ski2D.Gameplay.Map;
using H.Games.Ski2D.Prefabs;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Colliders.Objects
{
  public class WallSpawner : MonoBehaviour
  {
    [HideInInspector]
    public DirectionType direction;
    bool spawnedNextWall;
    WallsCreator wallsCreator;
    bool shouldTryingDespawn;
    MapController mapController;

    void Start()
    {
      wallsCreator = GetWallsCreator();
      mapController = SkiSingleton<MapController>.GetInstance();
    }

    void Update()
    {
      if (!spawnedNextWall)
        TrySpawnNextWall();

      else if (shouldTryingDespawn)
        TryDespawn();
    }

    public void Reset()
    {
      spawnedNextWall = false;
    }

    void TrySpawnNextWall()
    {
      // Spawning waits while this spawner is still below the view's bottom edge, and runs at most
      // once until Reset.
      if (transform.position.y < mapController.BottomOfCameraView)
        return;

      Bounds bounds = GetComponentInParent<Collider2D>().bounds;
      Vector3 position = new Vector3(Random.Range(bounds.min.x, bounds.max.x), bounds.min.y, transform.position.z);
      wallsCreator.SpawnWall(position, direction);
      spawnedNextWall = true;
      shouldTryingDespawn = true;
    }

    void TryDespawn()
    {
      if (transform.position.y < mapController.TopOfCameraView)
        return;
      wallsCreator.StoreWall(transform.parent.gameObject);
      shouldTryingDespawn = false;
    }

    WallsCreator GetWallsCreator()
    {
      return SkiSingleton<WallsCreator>.GetInstance();
    }
  }
}
