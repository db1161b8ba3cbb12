/*
 * On Awake, spawns the prefab pattern through the gameplay prefabs at this object's position under
 * the collider group's transform, then removes only this component and leaves its GameObject in
 * place.
 */
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Gameplay.Colliders.Groups;
using H.Games.Ski2D.Prefabs;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Colliders.Objects
{
  public class ColliderPatternSpawner : MonoBehaviour
  {
    public GameObject prefabPattern;
    public ColliderGroupBase colliderGroup;

    void Awake()
    {
      var prefabs = SkiSingleton<GameplayPrefabs>.GetInstance();
      prefabs.SpawnObject(prefabPattern, colliderGroup.transform, transform.position);
      Destroy(this);
    }
  }
}
