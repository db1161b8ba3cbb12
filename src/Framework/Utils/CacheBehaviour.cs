/*
 * Caches GetComponent results per component type, hiding the base GetComponent and transform for
 * code that calls them through this class.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace H.Framework.Utils
{
    public class CacheBehaviour : MonoBehaviour
    {
        private readonly Dictionary<Type, System.Object> cache = new Dictionary<Type, object>();

        public T GetComponent<T>() where T : Component
        {
            Type key = typeof(T);

            // A null result is cached as well, so a component of that type added later is never
            // found.
            if (cache.ContainsKey(key) == true)
            {
                return cache[key] as T;
            }

            T component = base.GetComponent<T>();
            cache[key] = component;

            return component;
        }

        public Transform transform
        {
            get { return this.GetComponent<Transform>(); }
        }
    }

}
