/*
 * A child camera that slides sideways in local space so the player appears at the same horizontal
 * viewport position as in the main GameplayCamera. Each frame while the player can move and
 * following is on, it compares the player's viewport x in both cameras. It then eases its local x
 * toward the offset that cancels the difference. GameplayCamera turns following off during tweened
 * moves and back on afterwards.
 */
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Gameplay.Characters.Player;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Cameras
{
    public class PlayerCamera : MonoBehaviour, IPlayerSetter, IMovingCamera
    {
        PlayerBehaviour playerBehaviour;
        Transform playerTransform;
        Camera gameplayCamera;
        bool isMoving = false;

        void Start()
        {
            gameplayCamera = SkiSingleton<GameplayCamera>.GetInstance().GetComponent<Camera>();
            if (!IsPlayerSet)
            {
                playerBehaviour = PlayerBehaviour.GetInstance();
                SetPlayer(playerBehaviour);
            }

            // Following starts right away once the references are found.
            StartMoving();
        }

        public bool IsPlayerSet => playerTransform != null && !ReferenceEquals(playerTransform.gameObject, null);

        public void SetPlayer(PlayerBehaviour playerBehaviour)
        {
            this.playerBehaviour = playerBehaviour;
            playerTransform = playerBehaviour.transform;
        }

        void Update()
        {
            if (playerBehaviour.CanMove && isMoving)
            {
                MoveCamera();
            }
        }

        void MoveCamera()
        {
            var gameplayViewportPoint = gameplayCamera.WorldToViewportPoint(playerTransform.position);
            var camera = GetComponent<Camera>();
            var viewportPoint = camera.WorldToViewportPoint(playerTransform.position);
            // If the player is at viewport x 0.5 in the main camera and 0.4 here, with z at -10,
            // the target local x is 0.1 * -10 = -1.
            var difference = gameplayViewportPoint.x - viewportPoint.x;
            var targetPosition = new Vector3(difference * transform.position.z, transform.localPosition.y,
                                           transform.localPosition.z);
            // Each frame closes a share of the gap equal to deltaTime times 4, about 6.7% at 60
            // fps, so the camera eases in rather than snapping.
            transform.localPosition = Vector3.Lerp(transform.localPosition, targetPosition, Time.deltaTime * 4);
        }

        public void StartMoving()
        {
            isMoving = true;
        }

        public void StopMoving()
        {
            isMoving = false;
        }
    }
}
