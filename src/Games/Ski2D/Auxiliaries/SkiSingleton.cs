/*
 * Finds the single scene instance of T on first request and caches it, and later calls reuse the
 * cache while the object is still alive.
 */
using UnityEngine;

namespace H.Games.Ski2D.Auxiliaries
{
    public class SkiSingleton<T> : MonoBehaviour where T : Component
    {
        private static T mInstance;

        public static T GetInstance ()
        {
            if (mInstance)
                return mInstance;

            T[] objs = FindObjectsOfType<T> ();
            if (objs.Length == 0) {
                Debug.Log ("Cant find object in scene");
                return null;
            }
            if (objs.Length == 1) {
                mInstance = objs [0];
                return mInstance;
            }
            // When there are several instances, it logs an error and returns the first one without
            // caching it, so each later call searches the scene again.
            T target = objs [0];
            Debug.LogError ("More than 1 instance of singleton class: " + target.GetComponent<T> ().GetType ());

            return target;
        }
    }
}
