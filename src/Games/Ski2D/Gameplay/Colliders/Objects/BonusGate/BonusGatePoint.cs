/*
 * Tracks one point of a bonus gate, with its flag poles as children. Once prepared by the gate, it
 * watches the player every frame and marks itself failed when a living player drops below its
 * bottom edge without having scored it. Entering its trigger scores the point, but only in the
 * order the gate allows, and then reports the point to the gate. Visual state is forwarded to
 * every BonusGatePole in the point's hierarchy.
 */
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Gameplay.Characters.Player;
using H.Games.Ski2D.Tags;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Colliders.Objects.BonusGate {

    public class BonusGatePoint : MonoBehaviour, IPlayerSetter {

        private BonusGate gateBehaviour;
        private PlayerBehaviour playerBehaviour;
        private Transform playerTransform;

        [SerializeField]
        private SpriteRenderer[] flagSprites;

        /// <summary>
        /// The collider's bottom y, taken at Prepare; the fail check compares the player's y
        /// against it.
        /// </summary>
        private float bottomY;
        private bool isScored;
        private bool isFailed;

        private int pointId;

        /// <summary>
        /// Update does nothing until Prepare has run, because the gate and player are not known
        /// before then.
        /// </summary>
        private bool isPrepared;

        public bool IsScored { get { return isScored; } }

        /// <summary>
        /// Must be called before the point is used; the id is the point's position in the gate's
        /// order.
        /// </summary>
        public void Prepare(BonusGate gateBehaviour, PlayerBehaviour playerBehaviour, int id) {
            this.gateBehaviour = gateBehaviour;
            this.pointId = id;
            SetPlayer(playerBehaviour);
            bottomY = GetComponent<Collider2D>().bounds.min.y;
            isScored = false;

            isPrepared = true;
        }

        public bool IsPlayerSet {
            // Unity's overloaded != catches a destroyed transform, while ReferenceEquals catches a
            // true null reference.
            get { return playerTransform != null && !ReferenceEquals(playerTransform.gameObject, null) && playerBehaviour != null; }
        }

        public void SetPlayer(PlayerBehaviour playerBehaviour) {
            this.playerBehaviour = playerBehaviour;
            playerTransform = playerBehaviour.transform;
        }

        private void Update() {
            if (!isPrepared) {
                return;
            }

            // If the player reference has been lost, it is fetched again from
            // PlayerBehaviour.GetInstance.
            if (!IsPlayerSet) {
                SetPlayer(PlayerBehaviour.GetInstance());
            }

            if (!playerBehaviour.IsDead && !IsScored && !isFailed) {
                // A point that has already failed or been scored is not checked again, so Fail
                // runs at most once per point.
                if (playerTransform.position.y < bottomY) {
                    Fail();
                }
            }
        }

        public void Move(Bounds gateBounds, Bounds previousPointBounds) {
            var ownBounds = GetComponent<Collider2D>().bounds;
            // x is drawn inside the previous point's horizontal span and then clamped so that this
            // point fits inside the gate.
            var xPosition = Random.Range(previousPointBounds.min.x, previousPointBounds.max.x);

            // For a gate from -3 to 3 and a point 1 wide, the allowed centre range is -2.5 to 2.5,
            // so a draw of 2.8 becomes 2.5.
            var gatePositionRange = new MinMaxRange(
                gateBounds.min.x + ownBounds.size.x * 0.5f,
                gateBounds.max.x - ownBounds.size.x * 0.5f);

            xPosition = Mathf.Clamp(xPosition, gatePositionRange.Min, gatePositionRange.Max);

            transform.position = new Vector3(xPosition, transform.position.y, transform.position.z);
        }

        public void SetAsFirstPole() {
            var poles = GetComponentsInChildren<BonusGatePole>();
            foreach (var pole in poles) {
                pole.SetAsFirstPole();
            }
        }

        public void Activate() {
            var poles = GetComponentsInChildren<BonusGatePole>();
            foreach (var pole in poles) {
                pole.Activate();
            }
        }

        public void Fail() {
            isFailed = true;
            var poles = GetComponentsInChildren<BonusGatePole>();
            foreach (var pole in poles) {
                pole.Fail();
            }
            
            // The call is not forced, so it shows the rating only if no rating has been shown yet.
            gateBehaviour.TryShowBonusText(false);
        }

        private void OnTriggerEnter2D(Collider2D other) {
            var collidingObject = other.gameObject;
            if (collidingObject.CompareTag(TagManager.tags[TagType.Player]) && !collidingObject.GetComponent<PlayerBehaviour>().IsDead) {
                TryScorePoint();
            }
        }

        private void TryScorePoint() {
            // Does nothing if the point is already scored or an earlier point is still unscored.
            if (IsScored || gateBehaviour.CanScorePoint(pointId) == false) {
                return;
            }

            isScored = true;
            var poles = GetComponentsInChildren<BonusGatePole>();
            foreach (var pole in poles) {
                // Each pole is expected to carry an Animator.
                var animator = pole.GetComponent<Animator>();
                animator.SetTrigger("scorePoint");
            }

            // The gate is notified after the local state and animation are set.
            gateBehaviour.CollectGatePoint(pointId);
        }
    }
}
