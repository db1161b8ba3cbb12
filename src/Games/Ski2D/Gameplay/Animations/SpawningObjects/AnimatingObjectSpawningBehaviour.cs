/*
 * A pooled object that fires a named Animator trigger the first time it becomes visible, and can
 * optionally start hidden at zero scale. Awake and each pool restore clear the spawned flag,
 * shrink the object to zero if so set, and fire the Reset trigger. On first visibility the scale
 * is set to 0.1 and the state trigger is fired, unless that state is already playing.
 */
using H.Games.Ski2D.Extensions;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Animations.SpawningObjects
{
    [RequireComponent(typeof(Animator))]
    public class AnimatingObjectSpawningBehaviour : SpawningObjectBehaviour
    {
        Animator animator;

        [SerializeField]
        bool shouldHideOnStart;

        [SerializeField]
        string stateName;

        void Awake()
        {
            animator = GetComponent<Animator>();
            // Runs the restore steps once at creation, so a fresh object starts in the same state
            // as a reused one.
            OnRestoreFromPool();
        }

        public override void OnRestoreFromPool()
        {
            base.OnRestoreFromPool();

            if (shouldHideOnStart)
            {
                transform.localScale = Vector3.zero;
            }

            animator.SetTrigger("Reset");
        }

        protected override void PlaySpawningAnimation()
        {
            if (shouldHideOnStart)
            {
                transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            }

            // The trigger and the state share one name. Skipping when the state is already current
            // keeps a trigger from staying set and replaying it later.
            if (!animator.IsPlayingAnimation(stateName))
            {
                animator.SetTrigger(stateName);
            }
        }
    }
}
