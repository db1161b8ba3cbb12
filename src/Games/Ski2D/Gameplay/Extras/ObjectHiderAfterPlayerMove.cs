/*
 * Hides this object once the player has moved below it. Start binds the player instance. On the
 * first frame the object is higher than the player, Update hides it and disables this component so
 * the check stops.
 */
using H.Games.Ski2D.Gameplay.Characters.Player;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Extras
{
  public class ObjectHiderAfterPlayerMove : MonoBehaviour, IPlayerSetter
  {
    PlayerBehaviour playerBehaviour;
    Transform playerTransform;

    // Use this for initialization
    void Start()
    {
      PlayerBehaviour player = PlayerBehaviour.GetInstance();
      SetPlayer(player);
    }

    public bool IsPlayerSet
    {
      get
      {
        return playerTransform != null
        && !System.Object.ReferenceEquals(playerTransform.gameObject, null);
      }
    }

    public void SetPlayer(PlayerBehaviour playerBehaviour)
    {
      this.playerBehaviour = playerBehaviour;
      playerTransform = playerBehaviour.transform;
    }
    // Update is called once per frame
    void Update()
    {
      if (playerBehaviour.IsDead || playerTransform == null)
        return;

      if (transform.position.y > playerTransform.position.y)
      {
        Hide();
        enabled = false;
      }
    }

    /// <summary>
    /// Without an Animator the object is deactivated at once; otherwise only the Animator's hide
    /// trigger is set.
    /// </summary>
    public void Hide()
    {
      Animator animator = GetComponent<Animator>();
      if (animator == null)
        gameObject.SetActive(false);
      else
        animator.SetTrigger("hide");
    }
  }
}
