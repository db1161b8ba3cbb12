using System.Collections.Generic;
using H.Framework.Windows;

namespace Host
{
    /// <summary>The window prefabs that the scene assigns to WindowPrefabs, one a window class.</summary>
    public static class HubWindows
    {
        public static List<WindowPrefabs.SharedWindowPrefab> BuildPrefabs()
        {
            var prefabs = new List<WindowPrefabs.SharedWindowPrefab>();
            return prefabs;
        }
    }
}
