/*
 * Finds the marked collider objects that overlap a given object and settles each overlap by
 * removing one side. GetOverlappedColliders casts a circle sized from the object's bounds and
 * keeps hits tagged as colliders or with one of the extra tags, leaving out the object itself. The
 * detecting overloads then use the object's flag to choose: either the object itself goes, or
 * every overlapped object that allows removal goes. Removal goes through DestroyOrStoreInPool,
 * which pools poolable objects and destroys the rest.
 */
using System.Collections.Generic;
using System.Linq;
using H.Games.Ski2D.Gameplay.Characters.Player;
using H.Games.Ski2D.Gameplay.Colliders.Objects;
using H.Games.Ski2D.Prefabs;
using H.Games.Ski2D.Tags;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Colliders {

    public static class CollidersUtility {

        /// <summary>
        /// One static buffer shared by every call; it holds at most ten hits, so any further
        /// overlaps in a single query are not seen.
        /// </summary>
        private static Collider2D[] collidersArray = new Collider2D[10];

        public static void OverlappedCollidersDetecting(GameObject colliderObject, bool canBeDestroyedOnSpawning) {
            var overlappedObjects = GetOverlappedColliders(colliderObject);
            OverlappedCollidersDetecting(colliderObject, canBeDestroyedOnSpawning, overlappedObjects);
        }

        /// <summary>
        /// Count() walks the whole sequence just to test for emptiness; with no overlaps nothing at
        /// all happens.
        /// </summary>
        public static void OverlappedCollidersDetecting(GameObject colliderObject, bool canBeDestroyedOnSpawning, IEnumerable<GameObject> overlappedObjects) {
            if (overlappedObjects.Count() > 0) {
                if (canBeDestroyedOnSpawning) {
                    DestroyOrStoreInPool(colliderObject);
                } else {
                    DestroyOverlappedColliders(overlappedObjects);
                }
            }
        }

        public static IEnumerable<GameObject> GetOverlappedColliders(GameObject colliderObject, params string[] extraTags) {
            var collider = colliderObject.GetComponent<Collider2D>();
            var center = collider.bounds.center;

            // Clearing the shared buffer first stops hits left from an earlier query from being
            // read as overlaps of this object.
            System.Array.Clear(collidersArray, 0, collidersArray.Length);
            // Inverting the single bit for the ignored-collision layer gives a mask of every layer
            // except that one.
            var layerMask = ~(1 << LayerMask.NameToLayer(Tags.LayersManager.layers[LayersType.IgnoredCollision]));
            // The radius is the sum of the bounds' width and height over 2.5; for bounds of 2 by 1
            // that is 3 / 2.5 = 1.2.
            Physics2D.OverlapCircleNonAlloc(center, (collider.bounds.size.x + collider.bounds.size.y) / 2.5f, collidersArray, layerMask);

            var overlappedColliders = new List<GameObject>();
            foreach (var hitCollider in collidersArray) {
                if (hitCollider == null) {
                    continue;
                }
                var collidedObject = hitCollider.gameObject;
                // The && binds tighter than ||, so the extra tags are only checked when the object
                // is not already tagged as a collider.
                if (collidedObject.CompareTag(TagManager.tags[TagType.Collider]) || extraTags.Length > 0 && extraTags.Contains(collidedObject.tag)) {
                    if (collidedObject.gameObject != colliderObject) {
                        overlappedColliders.Add(collidedObject.gameObject);
                    }
                }
            }
            // A new list is returned, so the caller's result stays valid when the shared buffer is
            // reused by the next query.
            return overlappedColliders;
        }

        private static void DestroyOverlappedColliders(IEnumerable<GameObject> overlappedObjects) {
            foreach (var collidedObject in overlappedObjects) {
                var basicCollider = collidedObject.GetComponent<BasicCollider>();
                // Objects without a BasicCollider count as removable; objects with one are removed
                // only when their own flag allows it.
                if (basicCollider == null || basicCollider.canBeDestroyedOnSpawning) {
                    DestroyOrStoreInPool(collidedObject);
                }
            }
        }

        /// <summary>
        /// An object is pooled only when it has an IPoolingObject that reports it can be stored;
        /// any other object is destroyed.
        /// </summary>
        public static void DestroyOrStoreInPool(GameObject objectToDestroy) {
            var poolingObject = objectToDestroy.GetComponent<IPoolingObject>();
            if (poolingObject == null || !poolingObject.CanBeStoredInPool) {
                Object.Destroy(objectToDestroy);
                return;
            }

            poolingObject.StoreInPool();
        }

        public static bool IsCollidingPlayer(Collider2D other) {
            var otherObject = other.gameObject;
            // This assumes every object tagged as player carries a PlayerBehaviour.
            return otherObject.CompareTag(TagManager.tags[TagType.Player]) && !otherObject.GetComponent<PlayerBehaviour>().IsDead;
        }
    }
}
