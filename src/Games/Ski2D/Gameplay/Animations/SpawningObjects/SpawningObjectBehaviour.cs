/*
 * Base for pooled objects that play a spawn animation once per use. The first OnBecameVisible
 * after a restore calls PlaySpawningAnimation. OnRestoreFromPool clears the flag so the next reuse
 * plays it again. Subclasses that override the restore must call base.
 */
using H.Games.Ski2D.Prefabs;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Animations.SpawningObjects
{
    public abstract class SpawningObjectBehaviour : MonoBehaviour, IPoolingObject
    {
        bool isSpawned;

        public bool CanBeStoredInPool => false;

        void OnBecameVisible()
        {
            if (!isSpawned)
            {
                isSpawned = true;
                PlaySpawningAnimation();
            }
        }

        public virtual void OnRestoreFromPool()
        {
            isSpawned = false;
        }

        public void StoreInPool()
        {
        }

        protected abstract void PlaySpawningAnimation();
    }
}
