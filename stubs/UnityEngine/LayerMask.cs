// Stand-in for Unity's engine: LayerMask and the project's layer names.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public partial struct LayerMask
    {
        // Unity's built-in layers, then the project's user layers at fixed indices from 8.
        static readonly Dictionary<int, string> names = new Dictionary<int, string>
        {
            { 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" },
            { 8, "Layer1" }, { 9, "Layer2" }, { 10, "Layer3" }, { 11, "Layer4" }, { 12, "Layer5" },
        };

        public static int NameToLayer(string layerName)
        {
            foreach (var pair in names) if (pair.Value == layerName) return pair.Key;
            return -1;
        }
    }
}
