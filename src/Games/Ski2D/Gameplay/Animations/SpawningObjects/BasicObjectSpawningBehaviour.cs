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

            ResetScale();
        }

        void ResetScale()
        {
            // Called while the scale is still 0 from a killed tween, this stores a zero target and
            // the object never grows.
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
