/*
 * Gives subclasses a static instance of T, found once with FindObjectOfType and cached separately
 * for each closed generic type. It never creates one: while none is active, it logs an error and
 * returns null. Subclasses may assign the instance through the setter.
 */
using UnityEngine;

namespace H.Framework.Utils
{
    public class ProtectedSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T mInstance;

        protected static T instance
        {
            get
            {
                if (mInstance != null)
                {
                        return mInstance;
                }
                else
                {
                    mInstance = FindObjectOfType<T>();

                    if (mInstance != null)
                    {
                        return mInstance;
                    }
                    else
                    {
                        Debug.LogError("Instance of " + typeof(T) + " not found!");
                        return null;
                    }
                }
            }
            set
            {
                mInstance = value;
            }
        }
    }
}
