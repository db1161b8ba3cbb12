using UnityEngine;
using UnityEngine.Events;

namespace H.Framework.Config
{
    /// <summary>
    /// Abstract scriptable object class that holds the common config data
    /// </summary>
    public abstract class AbstractConfig : ScriptableObject {

        /// <summary>
        /// Controlls remote config chceck
        /// </summary>
        [SerializeField] private bool isRemote;
        /// <summary>
        /// Timestamp of the last remote refresh of this config
        /// </summary>
        [System.NonSerialized] public float remoteRefreshTimestamp = 0;

        /// <summary>
        /// Unique Config Id with Id attribute to prevent it from unintended overwrite by user
        /// </summary>
        [SerializeField, ConfigIDAttribute] private string configID = "[Config ID]";

        /// <summary>
        /// Called after Config was retrive from Config Module
        /// </summary>
        public UnityAction<AbstractConfig> OnReturn;

        /// <summary>
        /// Property signindg is config is Remote
        /// </summary>
        public bool IsRemote { get { return isRemote; } }
        
        /// <summary>
        /// Property returning config ID
        /// </summary>
        public string ConfigID { get { return configID; } }

        /// <summary>
        /// Dispatches OnReturn if anything is subscribed
        /// </summary>
        public void TryDispatchOnReturn()
        {
            // Lets listeners react each time the config is handed out, for example to refresh
            // remote values.
            if (OnReturn != null) { OnReturn(this); }
        }
    }
}
