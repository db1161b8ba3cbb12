/*
 * Starts app initialisation in Start, on an object that must also carry the DontDestroyOnLoad
 * component.
 */
using H.Framework.Utils;
using UnityEngine;

namespace H.Common
{
    [RequireComponent(typeof(DontDestroyOnLoad))]
    public class FrameworkInit: MonoBehaviour
    {
        private void Start() 
        {
            HCommon.App.InitializeApp();
        }
    }
}
