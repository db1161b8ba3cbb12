using System.Collections;
using UnityEngine;

namespace H.Internal.Animations
{
    /// <summary>
    /// Plays the building animation of a list on its first frame: after buildingDelay, each
    /// child's Animator gets triggerName in turn, singleElementAnimationDelay apart. Subclasses
    /// build their own list and order in PlayBuildingAnimations. Unscaled time.
    /// </summary>
    public class AnimatedListBuilder : MonoBehaviour
    {
        [SerializeField] protected float buildingDelay;
        [SerializeField] protected float singleElementAnimationDelay;
        [SerializeField] protected string triggerName;

        private void Start()
        {
            StartCoroutine(PlayBuildingAnimations());
        }

        protected virtual IEnumerator PlayBuildingAnimations()
        {
            yield return new WaitForSecondsRealtime(buildingDelay);

            for (int i = 0; i < transform.childCount; i++)
            {
                Animator animator = transform.GetChild(i).GetComponent<Animator>();

                if (animator != null)
                {
                    animator.SetTrigger(triggerName);
                }

                yield return new WaitForSecondsRealtime(singleElementAnimationDelay);
            }
        }
    }
}
