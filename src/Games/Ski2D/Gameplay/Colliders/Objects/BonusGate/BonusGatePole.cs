/*
 * Drives a gate pole's Animator from outside calls and from player contact. The first-pole, failed
 * and colliding flags are bools that stay set until changed, while activation is a one-shot
 * trigger.
 */
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Colliders.Objects.BonusGate
{
  [RequireComponent(typeof(Collider2D))]
  public class BonusGatePole : MonoBehaviour
  {
    Animator animator;

    void Awake()
    {
      animator = gameObject.GetComponent<Animator>();
    }

    public void SetAsFirstPole()
    {
      animator.SetBool("isFirstPole", true);
    }

    public void Activate()
    {
      animator.SetTrigger("activate");
    }

    public void Fail()
    {
      animator.SetBool("isFailed", true);
    }

    /// <summary>
    /// isColliding is true only while a player collider overlaps this trigger, and exit clears it.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
      if (CollidersUtility.IsCollidingPlayer(other))
        animator.SetBool("isColliding", true);
    }

    void OnTriggerExit2D(Collider2D other)
    {
      if (CollidersUtility.IsCollidingPlayer(other))
        animator.SetBool("isColliding", false);
    }
  }
}
