/*
 * Drives the main gameplay camera. Each frame while moving, it follows the player, clamping x to
 * the map minus a border margin and deriving y from its own z and a vertical distance. It also
 * tilts toward the drift direction. When the player dies it plays one rotation shake. Start waits
 * until MapController has sized the map, then computes the clamp range and snaps to the player;
 * until then x is not clamped. Tweened moves pause the child PlayerCamera and resume it when they
 * finish.
 */
using System.Collections;
using DG.Tweening;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Gameplay.Characters.Player;
using H.Games.Ski2D.Gameplay.Map;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Cameras
{
    public class GameplayCamera : SkiSingleton<GameplayCamera>, IPlayerSetter
    {
        PlayerBehaviour playerBehaviour;

        [SerializeField]
        float maxDriftRotation;

        [SerializeField]
        float driftRotationSpeed;

        /// <summary>
        /// Makes the death shake play once; nothing in this class sets it back to false.
        /// </summary>
        bool alreadyPlayedCollisionPunch;

        [SerializeField]
        float collisionForce;

        [SerializeField]
        float collisionDuration;

        /// <summary>
        /// Stays null until the map size is known, and while it is null CalculateCameraPosition
        /// skips clamping.
        /// </summary>
        MinMaxRange borderSizeRange;

        [SerializeField]
        PlayerCamera playerCamera;

        [SerializeField]
        float yDistance = 0.5f;

        [SerializeField]
        float borderSizeFactor = 0.2f;

        bool isMoving = true;

        public float YDistance => yDistance;

        IEnumerator Start()
        {
            // A player given earlier through SetPlayer is kept; otherwise the singleton instance
            // is used.
            if (!IsPlayerSet)
            {
                var playerBehaviour = PlayerBehaviour.GetInstance();
                SetPlayer(playerBehaviour);
            }

            // Replaces any Inspector-assigned PlayerCamera with the first one found in children.
            playerCamera = GetComponentInChildren<PlayerCamera>();

            var mapController = SkiSingleton<MapController>.GetInstance();
            // WaitWhile checks once per frame until SizeCalculated is true.
            yield return new WaitWhile(() => !mapController.SizeCalculated);
            CalculateBordersRange(mapController);
            var playerTransform = playerBehaviour.transform;
            MoveCameraToPlayerPosition(playerTransform.position);
        }

        public bool IsPlayerSet => playerBehaviour != null && !ReferenceEquals(playerBehaviour.gameObject, null);

        public void SetPlayer(PlayerBehaviour playerBehaviour)
        {
            this.playerBehaviour = playerBehaviour;
        }

        void CalculateBordersRange(MapController mapController)
        {
            var mapSize = mapController.RightMapBorder - mapController.LeftMapBorder;
            // With borders -10 and 10 and a factor of 0.2, the map is 20 wide and the margin is 4,
            // so the camera x is clamped to [-6, 6].
            var sizeOfBorder = borderSizeFactor * mapSize;

            borderSizeRange = new MinMaxRange(mapController.LeftMapBorder + sizeOfBorder,
                                              mapController.RightMapBorder - sizeOfBorder);
        }

        /// <summary>
        /// Start sets the player before its first yield, so playerBehaviour is already set when
        /// Update first runs.
        /// </summary>
        void Update()
        {
            if (!isMoving)
            {
                return;
            }

            if (!playerBehaviour.IsDead)
            {
                var playerTransform = playerBehaviour.transform;
                MoveCameraToPlayerPosition(playerTransform.position);
                RotateCameraToDriftPosition();
            }
            else if (!alreadyPlayedCollisionPunch)
            {
                alreadyPlayedCollisionPunch = true;
                PlayCollisionEffect();
            }
        }

        public void ChangePlayerVerticalDistance(float targetDistance, float time)
        {
            // Stored before the tween so that later per-frame follows use the new distance too.
            yDistance = targetDistance;

            if (!IsPlayerSet)
            {
                var playerBehaviour = PlayerBehaviour.GetInstance();
                SetPlayer(playerBehaviour);
            }

            MoveCameraSmoothlyToPlayerPosition(playerBehaviour.transform.position, time);
        }

        void MoveCameraToPlayerPosition(Vector3 playerPosition)
        {
            transform.position = CalculateCameraPosition(playerPosition);
        }

        public void MoveCameraSmoothlyToPlayerPosition(Vector3 playerPosition, float time, bool movePlayerCamera = true)
        {
            var cameraPosition = CalculateCameraPosition(playerPosition);

            var cameraMove = transform.DOMove(cameraPosition, time).SetEase(Ease.InOutSine);
            if (movePlayerCamera)
            {
                // The child camera is paused and its local x reset to 0, so the tween lands on an
                // unshifted view. It resumes following only when the tween completes.
                playerCamera.StopMoving();
                playerCamera.transform.localPosition =
                        new Vector3(0, playerCamera.transform.localPosition.y, playerCamera.transform.localPosition.z);
                cameraMove.OnComplete(() => { playerCamera.StartMoving(); });
            }
        }

        Vector3 CalculateCameraPosition(Vector3 playerPosition)
        {
            var oldPosition = transform.position;

            var xPosition = borderSizeRange == null ? playerPosition.x :
                            Mathf.Clamp(playerPosition.x, borderSizeRange.Min, borderSizeRange.Max);

            // With camera z at -10, yDistance 0.5 and player y at 3, the camera y is 3 + (-10 *
            // 0.5) = -2, and z is unchanged.
            return new Vector3(xPosition, playerPosition.y + oldPosition.z * yDistance, oldPosition.z);
        }

        void RotateCameraToDriftPosition()
        {
            if (playerBehaviour.movement.IsDrifting())
            {
                // Drifting left tilts toward +maxDriftRotation; any other movement type tilts
                // toward the negative value.
                var targetRotation =
                        playerBehaviour.movement.movementType == GameplayInput.MovementType.MoveLeft ?
                        maxDriftRotation :
                        -maxDriftRotation;

                // LerpAngle handles the wrap at 360, because eulerAngles.z reports a -5 degree
                // tilt as 355.
                transform.rotation = Quaternion.Euler(0, 0, Mathf.LerpAngle(transform.rotation.eulerAngles.z,
                                                                           targetRotation, Time.deltaTime *
                                                                           driftRotationSpeed));
            }
            else if (!Mathf.Approximately(transform.rotation.eulerAngles.z, 0))
            {
                // When not drifting, the tilt eases back toward 0 each frame, and the write is
                // skipped once z is approximately 0.
                transform.rotation = Quaternion.Euler(0, 0, Mathf.LerpAngle(transform.rotation.eulerAngles.z, 0,
                                                                           Time.deltaTime * driftRotationSpeed));
            }
        }

        void PlayCollisionEffect()
        {
            transform.DOShakeRotation(collisionDuration, collisionForce);
        }

        public void StartMoving()
        {
            isMoving = true;
        }

        /// <summary>
        /// Because Update returns early, this also freezes the drift tilt and blocks the death
        /// shake while stopped.
        /// </summary>
        public void StopMoving()
        {
            isMoving = false;
        }
    }
}
