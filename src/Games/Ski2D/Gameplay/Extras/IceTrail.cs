/*
 * Sets the object's world rotation back to identity every frame, so it stays upright while its
 * parent turns.
 */
using H.Games.Ski2D.Auxiliaries;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Extras
{
  public class IceTrail : MonoBehaviour
  {
    Transform iceTrailTransform;

    void Awake()
    {
      iceTrailTransform = transform;
    }

    void Update()
    {
      iceTrailTransform.rotation = Quaternion.identity;
    }
  }
}
