/*
 * While a pointer is pressed on this object, an Animator bool parameter is held true, and it is
 * set back to false on release, through the EventSystem pointer interfaces.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace H.Games.Ski2D.Gameplay.Animations
{
    public class HoldDownAnimationBehaviour : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        Animator animator;

        [SerializeField]
        string flagName;

        void Awake()
        {
            TrySetAnimator();
        }

        void TrySetAnimator()
        {
            // An Animator assigned in the Inspector is kept; otherwise the one on this GameObject
            // is taken.
            if (animator == null)
            {
                animator = GetComponent<Animator>();
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            animator.SetBool(flagName, true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            animator.SetBool(flagName, false);
        }
    }
}
