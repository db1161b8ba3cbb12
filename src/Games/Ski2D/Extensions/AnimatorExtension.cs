/*
 * Tells whether the Animator's base layer (index 0) is in the state with the given short name, by
 * comparing name hashes.
 */
using UnityEngine;

namespace H.Games.Ski2D.Extensions
{
    public static class AnimatorExtension
    {
        public static bool IsPlayingAnimation(this Animator animator, string name)
        {
            var currentState = animator.GetCurrentAnimatorStateInfo(0);
            var nameHash = Animator.StringToHash(name);
            return currentState.shortNameHash == nameHash;
        }
    }
}
