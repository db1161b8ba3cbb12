/*
 * Runs the respawn plow. On Start it takes the old player and stops its move-out tween. It pins
 * the player to the placeholder on the plow's layer, resets its pose, stops it and makes its body
 * static. Each physics step clears overlapping Enemy-tagged objects and re-pins the player.
 * UnlockPlayer swaps in a fresh player locked for its first jump, and OnAnimationEnd unlocks it
 * and removes the plow.
 */
using UnityEngine;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Gameplay.Colliders;
using H.Games.Ski2D.Extensions;
using H.Games.Ski2D.Tags;
using DG.Tweening;

namespace H.Games.Ski2D.Gameplay.Characters.Player.Respawn
{
    public class RespawnPlowBehaviour : MonoBehaviour
    {
        [SerializeField]
        private GameObject playerPlaceholder;
        [SerializeField]
        private GameObject colliderParent;

        private GameObject playerObject;

        public void Start()
        {
            playerObject = PlayerBehaviour.GetInstance().gameObject;
            // Passing false kills the tween without completing it, so the player stays where it is
            // instead of jumping to the tween's end.
            playerObject.transform.DOKill(false);

            playerObject.transform.SetParent(playerPlaceholder.transform);
            playerObject.transform.localPosition = Vector3.zero;
            playerObject.SetLayerInChildren(gameObject.layer, LayerMask.NameToLayer(LayersManager.layers[LayersType.Ski]));

            var character = playerObject.GetComponent<PlayerBehaviour>();
            character.view.UpdateStartingPose();
            character.StopCharacter();

            var rigidBody = playerObject.GetComponent<Rigidbody2D>();
            if (rigidBody != null)
            {
                rigidBody.bodyType = RigidbodyType2D.Static;
            }
        }

        private void FixedUpdate()
        {
            var collidedObjects = CollidersUtility.GetOverlappedColliders(colliderParent, TagManager.tags[TagType.Enemy]);
            foreach (var collided in collidedObjects)
            {
                // Objects whose names contain Wall, or that carry NotDestroyableOnRespawnPlow, are
                // spared.
                if (false == collided.name.Contains("Wall"))
                {
                    if (null == collided.GetComponent<Colliders.Specials.NotDestroyableOnRespawnPlow>())
                    {
                        CollidersUtility.DestroyOrStoreInPool(collided);
                    }
                }
            }

            if (playerObject != null)
            {
                playerObject.transform.localPosition = Vector3.zero;
            }
        }

        public void UnlockPlayer()
        {
            var respawnController = SkiSingleton<PlayerRespawnController>.GetInstance();
            var unlockedPlayer = respawnController.ReplacePlayer(playerObject);
            // Clearing the reference stops FixedUpdate from pinning the destroyed player.
            playerObject = null;

            var animator = unlockedPlayer.GetComponent<Animator>();
            animator.SetTrigger("firstJump");
            var player = unlockedPlayer.GetComponent<PlayerBehaviour>();
            player.IsLocked = true;
        }

        public void OnAnimationEnd()
        {
            // Reads the singleton, which ReplacePlayer has already pointed at the new player.
            var player = PlayerBehaviour.GetInstance();
            player.IsLocked = false;
            Destroy(gameObject);
        }
    }
}
