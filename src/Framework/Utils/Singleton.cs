/*
 * Finds or creates the single instance of T on demand. GetInstance caches the one active T it
 * finds. With several, it logs an error and returns the first without caching, so later calls
 * search again. With none, it creates a persistent GameObject holding T, except after
 * OnApplicationQuit, when it returns null.
 */
using UnityEngine;

namespace H.Framework.Utils
{
    public class Singleton<T> : MonoBehaviour where T : Component
    {
        /// <summary>
        /// Static fields are separate for each T, so every singleton type keeps its own instance
        /// and quitting flag.
        /// </summary>
        private static T mInstance;
        private static bool isQuitting = false;
        
        private void OnApplicationQuit()
        {
            isQuitting = true;
        }

        public static T GetInstance()
        {
            if (mInstance != null)
            {
                    return mInstance;
            }
            else
            {
                T[] instances = FindObjectsOfType<T>();

                if (instances.Length == 1)
                {
                    mInstance = instances[0];
                    return mInstance;
                }
                else if (instances.Length > 1)
                {
                    Debug.LogError("More than 1 instance of singleton class!");
                    return instances[0];
                }
                else if (instances.Length == 0 && isQuitting == true)
                {
                    return null;
                }
                else if (instances.Length == 0)
                {
                    GameObject go = new GameObject(typeof(T).ToString());
                    mInstance = go.AddComponent<T>();
                    go.AddComponent<DontDestroyOnLoad>();
                    return mInstance;
                }
            }

            return null;
        }
    }
}
