/*
 * Sets one layer on a GameObject and its descendants, skipping any object whose current layer is
 * in the excluded list.
 */
using UnityEngine;

namespace H.Games.Ski2D.Extensions
{
    public static class GameObjectExtension
    {
        public static void SetLayerInChildren(this GameObject gameObject, int layerId, params int[] excludedLayers)
        {
            // The result includes the root itself and, by default, only active objects, so
            // inactive children keep their layer.
            var children = gameObject.GetComponentsInChildren<Transform>();
            foreach (var child in children)
            {
                var childGameobject = child.gameObject;
                if (excludedLayers.Length == 0 || System.Array.IndexOf(excludedLayers, childGameobject.layer) < 0)
                    child.gameObject.layer = layerId;
            }
        }
    }
}
