/*
 * A plain class rather than a component that drives a character's Animator through fixed bool
 * parameters for the starting, moving and boost states. It also reports whether the base layer is
 * in the Idle state. Each method checks the Animator for null first, so a character without one
 * gets no-ops and IsPlayingIdleAnimation returns false.
 */
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Characters
{
    public class CharacterAnimator
    {
        Animator animator;

        /// <summary>
        /// Hashed once per instance, so the idle check compares integers instead of hashing a
        /// string on every call.
        /// </summary>
        readonly int IDLE_HASH = Animator.StringToHash("Idle");

        public CharacterAnimator(Animator animator)
        {
            this.animator = animator;
        }

        public void PlayStartingAnimation()
        {
            // Unity's overloaded null comparison also treats a destroyed Animator as null, so
            // these calls stay no-ops after it is destroyed.
            if (animator != null)
            {
                animator.SetBool("isPlayingStartingAnimation", true);
            }
        }

        public void StopStartingAnimation()
        {
            if (animator != null)
            {
                animator.SetBool("isPlayingStartingAnimation", false);
            }
        }

        public void StartMovingAnimation()
        {
            if (animator != null)
            {
                animator.SetBool("isMoving", true);
            }
        }

        public void StopMovingAnimation()
        {
            if (animator != null)
            {
                animator.SetBool("isMoving", false);
            }
        }

        public void SetBoostFlag(bool isEnabled)
        {
            if (animator != null)
            {
                animator.SetBool("isBoostEnabled", isEnabled);
            }
        }

        public void Disable()
        {
            if (animator != null)
            {
                // A disabled Animator stops updating, which freezes the current pose; nothing in
                // this class enables it again.
                animator.enabled = false;
            }
        }
        public bool IsPlayingIdleAnimation()
        {
            return IsPlayingAnimation(IDLE_HASH);
        }

        bool IsPlayingAnimation(int nameHash)
        {
            if (animator == null)
            {
                return false;
            }

            // Only the base layer (index 0) is checked.
            var currentState = animator.GetCurrentAnimatorStateInfo(0);
            return currentState.shortNameHash == nameHash;
        }
    }
}
