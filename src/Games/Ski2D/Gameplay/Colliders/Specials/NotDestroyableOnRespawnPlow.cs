/*
 * Empty marker component; a coin that overlaps only objects carrying it is kept.
 */
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Colliders.Specials
{
  public class NotDestroyableOnRespawnPlow : MonoBehaviour
  {

  }
}
