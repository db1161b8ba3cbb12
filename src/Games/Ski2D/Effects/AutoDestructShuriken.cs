/*
 * Lets a particle effect run until all its particles finish, then either returns it to the
 * gameplay prefab pool or destroys it. Pooled effects share a static cap of twelve active
 * instances. OnEnable takes a slot, or sends the effect straight back to the pool when the cap is
 * reached, and OnDisable returns the slot. OnRestoreFromPool clears and replays every child
 * particle system when the pool hands the object out again.
 */
using System.Collections;
using System.Collections.Generic;
using H.Games.Ski2D.Prefabs;
using H.Games.Ski2D.Auxiliaries;
using UnityEngine;

namespace H.Games.Ski2D.Effects
{
    [RequireComponent(typeof(ParticleSystem))]
    public class AutoDestructShuriken : MonoBehaviour , IPoolingObject
    {

        /// <summary>
        /// Only pooled effects look up this controller, since only they call StoreInPool.
        /// </summary>
        private GameplayPrefabs prefabsController;
        [SerializeField]
        private bool storedInPool = false;
        public bool CanBeStoredInPool
        {
            get { return storedInPool; }
        }

        const int MAX_SHURIKENS_LIMIT = 12;
        /// <summary>
        /// Static, so the count is shared by every instance and reflects the pooled effects that
        /// currently hold a slot.
        /// </summary>
        static int shurikensSpawned = 0;
        /// <summary>
        /// Whether this effect holds one of the counted slots, given back when it is disabled.
        /// </summary>
        bool holdsSlot;

        const float STARTING_DELAY = 0.5f;

        private void Awake()
        {
            if(CanBeStoredInPool)
            {
                prefabsController = SkiSingleton<GameplayPrefabs>.GetInstance();
            }
        }

        private void OnEnable()
        {
            if(CanBeStoredInPool)
            {
                if (shurikensSpawned >= MAX_SHURIKENS_LIMIT)
                {
                    // At the cap the effect is returned at once, and holdsSlot stays false, so its
                    // OnDisable frees nothing.
                    StoreInPool();
                }
                else
                {
                    shurikensSpawned++;
                    holdsSlot = true;
                    // With a slot taken, the count drops back only through OnDisable, whichever
                    // way the object gets disabled.
                    StartCoroutine(CheckIfAlive());
                }
            }
            else
            {
                StartCoroutine(CheckIfAlive());
            }            
        }

        private void OnDisable()
        {
            // Going back to the pool, a scene unload or a destroy before the particles finish all
            // free the slot.
            if (holdsSlot)
            {
                holdsSlot = false;
                shurikensSpawned--;
            }
        }

        public void OnRestoreFromPool()
        {
            ParticleSystem[] psystems = GetComponentsInChildren<ParticleSystem>();
            foreach(ParticleSystem psystem in psystems)
            {
                // Clearing first drops particles left over from the previous use before playback
                // restarts.
                psystem.Clear();
                psystem.Play();
            }
        }

        IEnumerator CheckIfAlive()
        {            
            yield return new WaitForSeconds(STARTING_DELAY);
            var ps = GetComponent<ParticleSystem>();
            // IsAlive(true) also checks child systems, so the wait lasts until every nested system
            // has finished.
            yield return new WaitWhile(() => ps.IsAlive(true));            
            if (CanBeStoredInPool)
            {                
                // The slot is freed by OnDisable, once the effect is back in the pool.
                StoreInPool();
            }
            else
            {
                // Unpooled effects take no slot, so destroying them needs no bookkeeping.
                Destroy(gameObject);
            }
        }

        public void StoreInPool()
        {
            prefabsController.StoreObject(gameObject);            
        }
    }
}
