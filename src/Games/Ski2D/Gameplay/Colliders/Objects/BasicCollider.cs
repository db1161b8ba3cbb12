/*
 * Base behaviour for an obstacle that can be pooled. On start it waits for room in the shared
 * per-frame processing budget, then in OnStart removes overlaps through CollidersUtility according
 * to its canBeDestroyedOnSpawning flag. When a living player or any enemy hits it, it passes its
 * collision type to that character's collision controller and fires the "colliding" trigger on
 * every animator in its hierarchy.
 */
using System.Collections;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Gameplay.Characters;
using H.Games.Ski2D.Gameplay.Characters.Player;
using H.Games.Ski2D.Prefabs;
using H.Games.Ski2D.Tags;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Colliders.Objects {

    public class BasicCollider : MonoBehaviour, IPoolingObject {

        private GameplayPrefabs gameplayPrefabs;

        /// <summary>
        /// Read by CollidersUtility: when true this object gives way on an overlap, and when false
        /// it removes the overlapped objects instead.
        /// </summary>
        public bool canBeDestroyedOnSpawning;
        public CollisionType collisionType;

        [SerializeField]
        protected bool getOverlapedCollidersOnStart = true;
        [SerializeField]
        private bool isStoredInPool;

        /// <summary>
        /// Reports the serialized isStoredInPool value as it stands.
        /// </summary>
        public bool CanBeStoredInPool {
            get { return isStoredInPool; }
        }

        private IEnumerator Start() {
            gameplayPrefabs = SkiSingleton<GameplayPrefabs>.GetInstance();

            // Waits frame by frame until the number of objects processed this frame falls below
            // the shared limit.
            yield return new WaitWhile(() => gameplayPrefabs.ObjectsProcessedThisFrame >= gameplayPrefabs.MaxObjectsProcessedPerFrame);

            gameplayPrefabs.IncreaseProcessObjectCounter();
            OnStart();
        }

        public void OnRestoreFromPool() {
            // Restarts the same budgeted start sequence, so an object taken from the pool runs its
            // overlap check again.
            StartCoroutine(Start());
        }

        protected virtual void OnStart() {
            if (!getOverlapedCollidersOnStart) {
                return;
            }
            // The object's own flag decides which side of an overlap is removed.
            CollidersUtility.OverlappedCollidersDetecting(gameObject, canBeDestroyedOnSpawning);
        }

        private void OnCollisionEnter2D(Collision2D collision) {
            var collidingObject = collision.gameObject;
            // Players count only while alive; enemies count in any state. Both must carry a
            // CharacterCollisionController.
            if (collidingObject.CompareTag(TagManager.tags[TagType.Player]) && !collidingObject.GetComponent<PlayerBehaviour>().IsDead
                || collidingObject.CompareTag(TagManager.tags[TagType.Enemy])) {
                var collisionController = collidingObject.GetComponent<CharacterCollisionController>();
                AddCollisionToPlayer(collisionController);
                PlayCollidingAnimation();
            }
        }

        protected virtual void AddCollisionToPlayer(CharacterCollisionController collisionController) {
            collisionController.ProcessCollision(collisionType, gameObject);
        }

        private void PlayCollidingAnimation() {
            var animators = GetComponentsInChildren<Animator>();
            foreach (var animator in animators) {
                animator.SetTrigger("colliding");
            }
        }

        public void StoreInPool() {
            // gameplayPrefabs is assigned only once Start has run, so before that this call does
            // nothing.
            if (gameplayPrefabs != null) {
                gameplayPrefabs.StoreObject(gameObject);
            }
        }
    }
}
