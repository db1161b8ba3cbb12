/*
 * Each time the object is enabled, the Animator is turned off and the scale is held at zero for a
 * delay measured in unscaled time. After that the Animator is turned back on and a named trigger
 * is fired.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Animations.SpawningObjects
{
    [RequireComponent(typeof(Animator))]
    public class EnablingAnimationBehaviour : MonoBehaviour
    {
        [SerializeField]
        float delay;

        [SerializeField]
        string stateName;

        Coroutine animationCoroutine;

        void OnEnable()
        {
            // Stops any earlier run, so two coroutines never contend over the scale and the
            // Animator.
            if (animationCoroutine != null)
            {
                StopCoroutine(animationCoroutine);
            }

            animationCoroutine = StartCoroutine(PlayAnimation());
        }

        IEnumerator PlayAnimation()
        {
            var myTransform = transform;

            var animator = GetComponent<Animator>();
            animator.enabled = false;

            var currentTime = 0f;
            while (currentTime < delay)
            {
                // Scale is forced to zero on every frame of the wait. With a delay of 0 the loop
                // never runs and the scale is left untouched.
                myTransform.localScale = Vector3.zero;
                // Unscaled time keeps the delay counting while Time.timeScale is 0.
                currentTime += Time.unscaledDeltaTime;
                yield return null;
            }

            animator.enabled = true;
            animator.SetTrigger(stateName);
        }
    }
}
