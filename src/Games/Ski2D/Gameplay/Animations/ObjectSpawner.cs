/*
 * Spawns a configured prefab through the GameplayPrefabs singleton, passing this transform and
 * this object's position plus an offset.
 */
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Prefabs;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Animations
{
    public class ObjectSpawner : MonoBehaviour
    {
        [SerializeField]
        GameObject objectToSpawn;

        [SerializeField]
        Vector3 offset;

        GameplayPrefabs prefabsController;

        void Start()
        {
            // Spawn depends on Start having run first, because the controller is only fetched
            // here.
            prefabsController = SkiSingleton<GameplayPrefabs>.GetInstance();
        }

        public void Spawn()
        {
            // With no prefab set, Spawn does nothing.
            if (objectToSpawn == null)
            {
                return;
            }

            prefabsController.SpawnObject(objectToSpawn, transform, transform.position + offset);
        }
    }
}
