/*
 * Component whose Awake does nothing, so it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace H.Internal.Windows
{
    public class StandaloneButton : MonoBehaviour
    {
        void Awake()
        {

        }
    }
}
