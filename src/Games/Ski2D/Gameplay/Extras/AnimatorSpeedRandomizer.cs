/*
 * Starts a coroutine that loops for the object's lifetime, waiting a random time from
 * stepsDurationRange and then setting the Animator's playback speed to a random value from
 * speedRange.
 */
using System.Collections;
using H.Games.Ski2D.Auxiliaries;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Extras
{
  [RequireComponent(typeof(Animator))]
  public class AnimatorSpeedRandomizer : MonoBehaviour
  {
    [SerializeField]
    MinMaxRange stepsDurationRange;
    [SerializeField]
    MinMaxRange speedRange;

    void Start()
    {
      StartCoroutine(SpeedChangeProcess());
    }

    IEnumerator SpeedChangeProcess()
    {
      Animator animator = this.GetComponent<Animator>();
      while (true)
      {
        yield return new WaitForSeconds(stepsDurationRange.GetRandom());
        animator.speed = speedRange.GetRandom();
      }
    }
  }
}
