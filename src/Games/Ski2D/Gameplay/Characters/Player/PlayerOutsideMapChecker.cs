/*
 * Kills the player with a Stone collision once it is both invisible to every camera and
 * horizontally outside the main camera's view.
 */
using UnityEngine;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Extensions;
using H.Games.Ski2D.UserInterface;
using H.Games.Ski2D.Gameplay.Cameras;
using H.Games.Ski2D.Gameplay.Colliders;

namespace H.Games.Ski2D.Gameplay.Characters.Player
{
    public class PlayerOutsideMapChecker : MonoBehaviour
    {
        private Camera mainCamera;
        private CharacterCollisionController collisionController;
        private bool isInCameraView = true;

        private void Start()
        {
            collisionController = GetComponentInParent<CharacterCollisionController>();
            var cameraController = SkiSingleton<GameplayCamera>.GetInstance();
            mainCamera = cameraController.GetComponent<Camera>();
        }

        private void Update()
        {
            if (false == isInCameraView && IsOutsideMap())
            {
                collisionController.ProcessCollision(CollisionType.Stone, null);
            }
        }

        private bool IsOutsideMap()
        {
            // Assumes the player's plane is at z 0. With the camera at z -10 the depth is 10, and
            // the screen's left and right edges at that depth give the world x range.
            var distanceToCamera = -mainCamera.transform.position.z;
            var mapRange = new MinMaxRange(
                    mainCamera.ScreenToWorldPoint(new Vector3(0, 0, distanceToCamera)).x,
                    mainCamera.ScreenToWorldPoint(new Vector3(Screen.width, 0, distanceToCamera)).x);

            return false == mapRange.IsInRange(transform.position.x);
        }

        /// <summary>
        /// These callbacks need a Renderer on this object.
        /// </summary>
        private void OnBecameVisible()
        {
            isInCameraView = true;
        }

        private void OnBecameInvisible()
        {
            isInCameraView = false;
        }
    }
}
