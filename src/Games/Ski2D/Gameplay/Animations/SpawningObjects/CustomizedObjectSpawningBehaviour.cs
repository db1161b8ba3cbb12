/*
 * A pooled sprite object that picks a random sprite from its list on Awake and on every pool
 * restore. Its spawn animation does nothing.
 */
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Animations.SpawningObjects
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class CustomizedObjectSpawningBehaviour : SpawningObjectBehaviour
    {
        SpriteRenderer spriteRenderer;

        [SerializeField]
        Sprite[] customizations;

        void Awake()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
            OnRestoreFromPool();
        }

        public override void OnRestoreFromPool()
        {
            base.OnRestoreFromPool();
            // The integer Random.Range excludes its max, so with 4 sprites the index is 0 to 3. An
            // empty array makes this line throw.
            spriteRenderer.sprite = customizations[Random.Range(0, customizations.Length)];
        }

        protected override void PlaySpawningAnimation()
        {
        }
    }
}
