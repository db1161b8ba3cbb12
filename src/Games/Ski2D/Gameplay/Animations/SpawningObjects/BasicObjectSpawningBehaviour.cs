using DG.Tweening;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Animations.SpawningObjects
{
    public class BasicObjectSpawningBehaviour : SpawningObjectBehaviour
    {
        [SerializeField]
        float animationTime = 0.5f;

        Vector3 targetScale;

        void Start()
        {
            // Whatever scale the object has at Start becomes the target, and then it shrinks to 0.
            ResetScale();
        }

        public override void OnRestoreFromPool()
        {
            base.OnRestoreFromPool();

            // A running scale tween is killed so it cannot finish after the reset.
            if (DOTween.IsTweening(transform))
            {
                transform.DOKill();
            }

            // A killed or unplayed tween leaves the scale partial or 0: the target is put back
            // before ResetScale reads it again.
            transform.localScale = targetScale;
            ResetScale();
        }

        void ResetScale()
        {
            // The scale at this point is the one the spawn animation grows back to.
            targetScale = transform.localScale;
            transform.localScale = new Vector3(0, 0, 0);
        }

        protected override void PlaySpawningAnimation()
        {
            transform.DOScale(targetScale, animationTime)
                .SetEase(Ease.InOutBack);
        }
    }
}
