/*
 * Destroys its whole GameObject in Awake when the serialized platform field still holds the
 * Platform enum's default value.
 */
using UnityEngine;

namespace H.Framework.Utils
{
    public class DestroyOnPlatform : MonoBehaviour
    {
        [SerializeField]
        private Platform platform;

        private void Awake()
        {
            if (platform == default(Platform))
            {
                Destroy(this.gameObject);
            }
        }
    }
}
