/*
 * Turns the camera's on-screen extent into values measured around the player. The vertical offsets
 * give the world y of the top and bottom of the view, and the horizontal extent, widened by
 * mapSizeFactor, gives the map borders. CalculateOffsets runs whenever a player is set, and Start
 * fetches the player after 0.1 s if none was set. Other objects read the view edges every frame
 * and wait on SizeCalculated before using the borders.
 */
using System.Collections;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Gameplay.Cameras;
using H.Games.Ski2D.Gameplay.Characters.Player;
using H.Games.Ski2D.Prefabs;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Map
{
  public class MapController : SkiSingleton<MapController>, IPlayerSetter
  {
    PlayerBehaviour playerBehaviour;
    MinMaxRange verticalCameraOffset;
    public float mapSizeFactor = 1.0f;

    [HideInInspector]
    public bool SizeCalculated { get; private set; }
    [HideInInspector]
    public float TopOfCameraView
    {
      get
      {
        // While the player is alive the view follows its position; after death it is anchored to
        // the collision point.
        if (!playerBehaviour.IsDead)
          return playerBehaviour.transform.position.y + verticalCameraOffset.Max;
        return playerBehaviour.GetComponent<Characters.CharacterCollisionController>().collisionPoint.y + verticalCameraOffset.Max;
      }
    }
    [HideInInspector]
    public float BottomOfCameraView
    {
      get
      {
        if (!playerBehaviour.IsDead)
          return playerBehaviour.transform.position.y + verticalCameraOffset.Min;
        return playerBehaviour.GetComponent<Characters.CharacterCollisionController>().collisionPoint.y + verticalCameraOffset.Min;
      }
    }
    [HideInInspector]
    public float LeftMapBorder { get; private set; }
    [HideInInspector]
    public float RightMapBorder { get; private set; }

    IEnumerator Start()
    {
      yield return new WaitForSeconds(0.1f);
      if (!IsPlayerSet)
      {
        PlayerBehaviour player = PlayerBehaviour.GetInstance();
        SetPlayer(player);
      }
    }

    public bool IsPlayerSet
    {
      get
      {
        return playerBehaviour != null
        && !System.Object.ReferenceEquals(playerBehaviour.gameObject, null);
      }
    }

    public void SetPlayer(PlayerBehaviour playerBehaviour)
    {
      this.playerBehaviour = playerBehaviour;
      CalculateOffsets();
    }

    public void CalculateOffsets()
    {
      // Without a player, this fetches one and returns. SetPlayer then calls back in, so the
      // computation runs in that inner call.
      if (!IsPlayerSet)
      {
        PlayerBehaviour player = PlayerBehaviour.GetInstance();
        SetPlayer(player);
        return;
      }
      GameObject cameraObject = SkiSingleton<GameplayCamera>.GetInstance().gameObject;
      Camera camera = cameraObject.GetComponent<Camera>();

      // Screen corners (0,0) and (width,height) are converted at the camera's depth, giving the
      // bottom-left and top-right world points of the view.
      Vector3 bottomOfScreenPoint = camera.ScreenToWorldPoint(new Vector3(0, 0, -cameraObject.transform.position.z));
      Vector3 topOfScreenPoint = camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, -cameraObject.transform.position.z));
      Vector3 playerPosition = playerBehaviour.transform.position;

      verticalCameraOffset = new MinMaxRange(bottomOfScreenPoint.y - playerPosition.y, topOfScreenPoint.y - playerPosition.y);

      // Each side grows by half of the extra width. For example, a view 10 wide with factor 1.5
      // moves each border 2.5 units outward, and factor 1 leaves the borders on the view edges.
      float sizeAdd = (topOfScreenPoint.x - bottomOfScreenPoint.x) * (mapSizeFactor - 1) * 0.5f;
      LeftMapBorder = bottomOfScreenPoint.x - sizeAdd;
      RightMapBorder = topOfScreenPoint.x + sizeAdd;
      SizeCalculated = true;
    }
  }
}
