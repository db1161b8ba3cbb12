/*
 * Sets the application's target frame rate to 60 at Start, then removes this component.
 */
using UnityEngine;

namespace H.Framework.Utils
{
    public class IOSFramerate : MonoBehaviour
    {
        private void Start()
        {
            Application.targetFrameRate = 60;

            Destroy(this);
        }
    }
}
