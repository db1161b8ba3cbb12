/*
 * Runs a bonus slalom made of ordered points that must be passed one after another. On start the
 * gate settles overlaps, pulls itself inside the walls' outer range, prepares each point and
 * places it from the previous one, and moves the coin spawners to the last point's x. Scoring the
 * first point starts a timed activation of the remaining points. The first, second-to-last and
 * last points release coins from the cached spawners. A rating text appears on the first failure
 * or, forced, on the last point.
 */
using System.Collections;
using System.Collections.Generic;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Gameplay.Characters.Player;
using H.Games.Ski2D.Gameplay.Score;
using H.Games.Ski2D.Gameplay.Sounds;
using H.Games.Ski2D.Prefabs;
using H.Games.Ski2D.UserInterface;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Colliders.Objects.BonusGate {

    public class BonusGate : BasicCollider {

        private GameplayUIController uiController;
        [SerializeField]
        private BonusGatePoint[] points;
        private int scoredPoints;

        [SerializeField]
        private Transform coinSpawnersContainer;
        /// <summary>
        /// Filled once in Awake; each coin spawn takes out the spawner it used, so every spawner
        /// fires at most once.
        /// </summary>
        private List<Transform> coinSpawners;

        [SerializeField]
        private float activateDelay = 0.15f;
        private Coroutine activateCoroutine;

        private bool bonusIsShowed;

        private void Awake() {
            coinSpawners = new List<Transform>();
            for (int i = 0; i < coinSpawnersContainer.childCount; ++i) {
                coinSpawners.Add(coinSpawnersContainer.GetChild(i));
            }
        }

        protected override void OnStart() {
            if (getOverlapedCollidersOnStart) {
                // The first pass, run with false, removes the removable objects this gate
                // overlaps; the second, run with true, removes or pools the gate itself if
                // anything still overlaps.
                CollidersUtility.OverlappedCollidersDetecting(gameObject, false);
                CollidersUtility.OverlappedCollidersDetecting(gameObject, true);
            }

            // These bounds are read before the gate is shifted and are then used both for the
            // shift and for placing the points.
            var bounds = GetComponent<Collider2D>().bounds;
            MoveGateToInnerWallsPath(bounds);

            var player = PlayerBehaviour.GetInstance();
            for (int i = 0; i < points.Length; ++i) {
                var point = points[i];
                point.Prepare(this, player, i);

                // Point 0 keeps its authored x; each later point is placed relative to the one
                // before it.
                if (i > 0) {
                    point.Move(bounds, points[i - 1].GetComponent<Collider2D>().bounds);
                }
            }

            points[0].SetAsFirstPole();
            
            // The spawners follow the last point horizontally but keep their own height and depth.
            coinSpawnersContainer.position = new Vector3(
                points[points.Length - 1].transform.position.x,
                coinSpawnersContainer.position.y,
                coinSpawnersContainer.position.z);

            scoredPoints = 0;
        }

        /// <summary>
        /// When the left edge lies past the outer Min, the whole gate shifts right by the
        /// overshoot; a left edge of -5.5 against a Min of -5 moves it 0.5. Otherwise a right edge
        /// past Max shifts it left the same way.
        /// </summary>
        private void MoveGateToInnerWallsPath(Bounds bounds) {
            var wallsController = SkiSingleton<WallsCreator>.GetInstance();
            if (bounds.min.x < wallsController.outerSpawningRange.Min) {
                transform.position = new Vector3(transform.position.x + wallsController.outerSpawningRange.Min - bounds.min.x, transform.position.y, transform.position.z);
            } else if (bounds.max.x > wallsController.outerSpawningRange.Max) {
                transform.position = new Vector3(transform.position.x + wallsController.outerSpawningRange.Max - bounds.max.x, transform.position.y, transform.position.z);
            }
        }

        public bool CanScorePoint(int id) {
            // Point 0 can always be scored; any other point needs the one before it to be scored,
            // which enforces the order.
            return id == 0 || points[id - 1].IsScored;
        }

        public void CollectGatePoint(int pointId) {
            // A point that is already counted is ignored, so scoring it again starts no coroutine,
            // drops no coins and plays no sound.
            if (scoredPoints > pointId) {
                return;
            }

            var scoreController = SkiSingleton<ScoreController>.GetInstance();
            scoredPoints = pointId + 1;
            // The branches are checked in order: on a one-point gate the first branch wins, and on
            // a two-point gate point 1 takes the last-point branch.
            if (pointId == 0) {
                activateCoroutine = StartCoroutine(ActivatePoints());
                SpawnCoins(scoreController, 1);
            } else if (pointId == points.Length - 1) {
                TryShowBonusText(true);
                // With 8 spawners, point 0 uses 1 and leaves 7, the second-to-last point uses 7 /
                // 4 = 1 and leaves 6, and the last point uses 6 / 2 = 3.
                SpawnCoins(scoreController, coinSpawners.Count / 2);
            } else if (pointId == points.Length - 2) {
                SpawnCoins(scoreController, coinSpawners.Count / 4);
            }

            var soundsController = SkiSingleton<SoundsController>.GetInstance();
            soundsController.PlaySound(SoundType.BonusFlags);
        }

        private void SpawnCoins(ScoreController scoreController, int coinsAmount) {
            var coinPrefab = scoreController.coinPrefab;
            // Always takes the spawner at index 0 and stops early once the list is empty.
            for (int i = coinsAmount; i > 0 && coinSpawners.Count > 0; --i) {
                var coinSpawnerId = 0;
                SpawnCoins(coinSpawners[coinSpawnerId], coinPrefab);
                coinSpawners.RemoveAt(coinSpawnerId);
            }
        }

        private void SpawnCoins(Transform spawnTransform, GameObject coinPrefab) {
            var prefabController = SkiSingleton<GameplayPrefabs>.GetInstance();
            // Coins are parented to the group the player last entered, not to the gate.
            var spawnedCoinObject = prefabController.SpawnObject(coinPrefab, prefabController.CurrentMiddleGroup.transform, spawnTransform.position);
            var coinBehaviour = spawnedCoinObject.GetComponent<CoinBehaviour>();
            // With the flag false, the coin removes what it overlaps instead of giving way itself.
            coinBehaviour.canBeDestroyedOnSpawning = false;
        }

        private IEnumerator ActivatePoints() {
            // Points from 1 onwards are activated one at a time, activateDelay seconds apart.
            for (var i = 1; i < points.Length; ++i) {
                var point = points[i];
                point.Activate();

                yield return new WaitForSeconds(activateDelay);
            }

            activateCoroutine = null;
        }

        public void TryShowBonusText(bool forceShow) {
            // A forced call shows the text even if it was already shown; nothing is shown until at
            // least one point has been scored.
            if (forceShow || !bonusIsShowed) {
                if (scoredPoints > 0) {
                    if (uiController == null) {
                        uiController = SkiSingleton<GameplayUIController>.GetInstance();
                    }
                    // With 4 points, scoring 1 shows "OK", scoring 2 or 3 shows "GREAT" and
                    // scoring all 4 shows "PERFECT".
                    if (scoredPoints == 1) {
                        uiController.ShowBonus("OK");
                    } else if (scoredPoints == points.Length) {
                        uiController.ShowBonus("PERFECT");
                    } else {
                        uiController.ShowBonus("GREAT");
                    }
                    bonusIsShowed = true;
                }
            }
        }

        /// <summary>
        /// Stops a running activation so that it does not go on stepping through the points.
        /// </summary>
        private void OnDestroy() {
            if (activateCoroutine != null) {
                StopCoroutine(activateCoroutine);
            }
        }
    }
}
