using System;
using System.Collections.Generic;
using UnityEngine;

namespace H.Framework.Windows
{
    /// <summary>
    /// Holds the prefab that the scene assigns to each shared window type and makes the windows
    /// from them, under this object. Found in the scene, never created.
    /// </summary>
    public class WindowPrefabs : MonoBehaviour
    {
        [Serializable]
        public class SharedWindowPrefab
        {
            public WindowType type;
            public Window prefab;
        }

        [SerializeField] private List<SharedWindowPrefab> sharedWindowPrefabs = new List<SharedWindowPrefab>();

        private Dictionary<WindowType, Window> sharedWindows = new Dictionary<WindowType, Window>();

        /// <summary>
        /// Gets the shared window of a type and shows it through HFramework.Windows.ShowWindow.
        /// </summary>
        public Window OpenSharedWindow(WindowType type, bool isBackgroundWindow, float delay)
        {
            Window window = GetSharedWindow(type);
            HFramework.Windows.ShowWindow(window, delay, isBackgroundWindow);
            return window;
        }

        /// <summary>
        /// The shared instance of a type is handed out until it is shown. Once it is open, hiding
        /// or destroyed (windows are destroyed when hidden), a new instance is made from the
        /// prefab, so a window can also be swapped for a new one of its own type. Null when the
        /// scene assigns no prefab to the type.
        /// </summary>
        public Window GetSharedWindow(WindowType type)
        {
            Window window;

            if (sharedWindows.TryGetValue(type, out window) && window != null && !window.IsShown && !window.IsHiding)
            {
                return window;
            }

            SharedWindowPrefab sharedWindowPrefab = sharedWindowPrefabs.Find(q => q.type == type && q.prefab != null);

            if (sharedWindowPrefab == null)
            {
                Debug.LogErrorFormat("No window prefab for type: {0}.", type);
                return null;
            }

            window = Instantiate(sharedWindowPrefab.prefab, transform);
            sharedWindows[type] = window;

            return window;
        }
    }
}
