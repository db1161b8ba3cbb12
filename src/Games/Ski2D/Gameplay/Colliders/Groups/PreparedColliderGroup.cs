/*
 * Uses a hand-placed layout of obstacle patterns, so its OnStarting does no spawning and the group
 * keeps only the base behaviour of widening, bonuses and chaining. Two editor context-menu
 * commands swap between the two forms of each pattern. Hide Prefabs replaces each child instance
 * of a listed pattern with an empty ColliderPatternSpawner holding a reference to it. Show Prefabs
 * turns those spawners back into instances of the pattern at the same position.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using H.Games.Ski2D.Gameplay.Colliders.Objects;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Colliders.Groups {

    public class PreparedColliderGroup : ColliderGroupBase {

        [SerializeField]
        private List<GameObject> colliderPatterns;

        protected override IEnumerator OnStarting() {
            yield break;
        }

        [ContextMenu("Hide Prefabs")]
        private void HidePrefabs() {
            for (int i = 0; i < transform.childCount; ++i) {
                var child = transform.GetChild(i);
                var childPatternName = child.gameObject.name;

                // The pattern name is the child's name up to its last space, for example "Rock
                // (2)" gives "Rock"; a name with no space only loses "(Clone)", so "Rock(Clone)"
                // gives "Rock".
                var patternSeparatorIndex = childPatternName.LastIndexOf(" ");
                if (patternSeparatorIndex >= 0) {
                    childPatternName = childPatternName.Substring(0, patternSeparatorIndex);
                }
                else {
                    childPatternName = childPatternName.Replace("(Clone)", string.Empty);
                }

                // Names must match exactly; a child whose derived name is not in the list is left
                // untouched.
                var pattern = colliderPatterns.FirstOrDefault(q => q.name.Equals(childPatternName));
                if (pattern != null) {
                    var gameObjectWithComponent = new GameObject(childPatternName);
                    gameObjectWithComponent.transform.SetParent(transform);
                    gameObjectWithComponent.transform.localScale = Vector3.one;
                    gameObjectWithComponent.transform.position = child.position;
                    // The new object goes to the front, which moves the current child up by one;
                    // destroying that child straight away moves the next unhandled child into slot
                    // i + 1, so the loop index stays in step.
                    gameObjectWithComponent.transform.SetAsFirstSibling();

                    var colliderPatternSpawner = gameObjectWithComponent.AddComponent<ColliderPatternSpawner>();
                    colliderPatternSpawner.colliderGroup = this;
                    colliderPatternSpawner.prefabPattern = pattern;

                    // DestroyImmediate is needed here because the removal must take effect inside
                    // the loop while the editor is running it.
                    DestroyImmediate(child.gameObject);
                }
            }
        }

        [ContextMenu("Show Prefabs")]
        private void ShowPrefabs() {
            for (var i = 0; i < transform.childCount; ++i) {
                var child = transform.GetChild(i);
                var spawner = child.GetComponent<ColliderPatternSpawner>();
                if (spawner != null) {
                    // The instance is parented to this group, given unit scale and the spawner's
                    // position, and placed first, so the same index bookkeeping as in HidePrefabs
                    // holds.
                    var spawnedObject = Instantiate(spawner.prefabPattern, transform);
                    spawnedObject.transform.localScale = Vector3.one;
                    spawnedObject.transform.position = child.position;
                    spawnedObject.transform.SetAsFirstSibling();

                    DestroyImmediate(child.gameObject);
                }
            }
        }
    }
}
