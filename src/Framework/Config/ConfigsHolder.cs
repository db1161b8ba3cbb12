using System.Collections.Generic;
using UnityEngine;

namespace H.Framework.Config
{
	/// <summary>
	/// Component used to hold all configs in Unity Scene/Prefab
	/// </summary>
	public class ConfigsHolder : MonoBehaviour {

        /// <summary>
        /// List of configs to serialize inside the Unity scene.
        /// </summary>
        [SerializeField] private List<AbstractConfig> configs = new List<AbstractConfig>();
        /// <summary>
        /// The setter replaces the whole list, so references to the old list are no longer updated.
        /// </summary>
        public List<AbstractConfig> Configs { get { return configs; } set { configs = value; } }
    }
}
