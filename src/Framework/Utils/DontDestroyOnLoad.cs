/*
 * Marks its GameObject in Awake so Unity keeps it across scene loads.
 */
using UnityEngine;

namespace H.Framework.Utils
{
    public class DontDestroyOnLoad : MonoBehaviour
    {
        private void Awake()
        {
            UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
        }
    }
}
