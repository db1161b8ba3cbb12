/*
 * Coordinates a respawn. Respawn counts the attempt and runs a sequence that reads the crash
 * point, stops the camera and tweens the old player away over respawningTime. It then spawns the
 * plow at x 0, on the crash point's y and z. ReplacePlayer later destroys the old player and
 * creates a fresh one at its x and y, making it the player singleton. It hands the new player to
 * every IPlayerSetter under the camera, UI, prefabs and Collider-tagged object, then eases the
 * camera to it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Extensions;
using H.Games.Ski2D.Gameplay.Cameras;
using H.Games.Ski2D.Gameplay.Sounds;
using H.Games.Ski2D.UserInterface;
using H.Games.Ski2D.Prefabs;
using H.Games.Ski2D.Tags;

namespace H.Games.Ski2D.Gameplay.Characters.Player.Respawn
{
    public class PlayerRespawnController : SkiSingleton<PlayerRespawnController>
    {
        [SerializeField]
        private float respawningTime;

        [SerializeField]
        private GameObject respawnPlow;

        public int[] respawnCosts;

        /// <summary>
        /// Incremented before each sequence starts, so it is 1 during the first respawn.
        /// </summary>
        public int NextRespawnId { get; private set; }

        public void Respawn()
        {
            NextRespawnId++;
            StartCoroutine(PlayRespawningSequence());
        }

        private IEnumerator PlayRespawningSequence()
        {
            var lastPlayer = PlayerBehaviour.GetInstance().gameObject;

            var collisionPoint = lastPlayer.GetComponent<CharacterCollisionController>().collisionPoint;
            // collisionPoint is written by the player's collision controller when the player dies.
            var spawningPosition = new Vector3(0f, collisionPoint.y, collisionPoint.z);

            var gameplayCamera = SkiSingleton<GameplayCamera>.GetInstance().gameObject;
            gameplayCamera.GetComponent<GameplayCamera>().StopMoving();

            MovePlayerOutOfMap(lastPlayer, gameplayCamera, respawningTime);

            yield return new WaitForSeconds(respawningTime);
            Instantiate(respawnPlow, spawningPosition, Quaternion.identity);
        }

        private void MovePlayerOutOfMap(GameObject playerObject, GameObject cameraObject, float time)
        {
            // Trails are turned off so they do not draw along the tweened path.
            var trailRenderers = playerObject.GetComponentsInChildren<TrailRenderer>();
            foreach (var trail in trailRenderers)
            {
                trail.enabled = false;
            }

            playerObject.SetLayerInChildren(0);
            // The target y is the negated camera z; e.g. a camera at z -10 sends the player to y
            // 10, easing in slowly.
            playerObject.transform.DOMove(new Vector3(playerObject.transform.position.x, -cameraObject.transform.position.z, playerObject.transform.position.z), time).SetEase(Ease.InSine);
        }

        public GameObject ReplacePlayer(GameObject currentPlayer)
        {
            var position = new Vector3(currentPlayer.transform.position.x, currentPlayer.transform.position.y, 0f);
            Destroy(currentPlayer);

            // CreatePlayer sets the singleton cache directly. Destroy only takes effect at the end
            // of the frame, so a scene search at this point could still find the old player.
            var player = CreatePlayer(position);
            ResetPlayerReferences(player.GetComponent<PlayerBehaviour>());

            var gameplayCamera = SkiSingleton<GameplayCamera>.GetInstance();
            gameplayCamera.MoveCameraSmoothlyToPlayerPosition(position, respawningTime, true);

            return player;
        }

        private GameObject CreatePlayer(Vector3 targetPosition)
        {
            var prefabs = SkiSingleton<GameplayPrefabs>.GetInstance();

            var player = Instantiate(prefabs.player, targetPosition, Quaternion.identity);
            var playerBehaviour = player.GetComponent<PlayerBehaviour>();

            PlayerBehaviour.ResetInstance(playerBehaviour);

            return player;
        }

        private void ResetPlayerReferences(PlayerBehaviour playerBehaviour)
        {
            // GetComponentsInChildren skips inactive objects by default, so inactive setters keep
            // the old player.
            var interfaces = new List<IPlayerSetter>();

            var uiController = SkiSingleton<GameplayUIController>.GetInstance();
            interfaces.AddRange(SkiSingleton<GameplayCamera>.GetInstance().GetComponentsInChildren<IPlayerSetter>());
            interfaces.AddRange(uiController.GetComponentsInChildren<IPlayerSetter>());
            interfaces.AddRange(SkiSingleton<GameplayPrefabs>.GetInstance().GetComponentsInChildren<IPlayerSetter>());
            interfaces.AddRange(GameObject.FindGameObjectWithTag(TagManager.tags[TagType.Collider]).GetComponentsInChildren<IPlayerSetter>());
            
            foreach (var setter in interfaces)
            {
                setter.SetPlayer(playerBehaviour);
            }
        }
    }
}
