/*
 * Asset that groups the settings the analytics services read in Initialize. The HBI block gives
 * the HBI client its project name, SKU and debug flag, and the AppsFlyer block gives the AppsFlyer
 * SDK its dev key and debug flag. Both blocks are serializable plain classes edited inline in the
 * inspector, exposing read-only properties over private fields.
 */
using System;
using dorrania;
using UnityEngine;

namespace H.Framework.Config
{
    [CreateAssetMenu(fileName = "AnalyticsConfig.asset",
                     menuName = "Dorrania/Config/AnalyticsConfig")]
    public class AnalyticsConfig : AbstractConfig
    {
        [SerializeField]
        [Header("HBI")]
        private HbiAnalyticsConfig hbiConfig;

        [SerializeField]
        [Header("AppsFlyer")]
        private AppsFlyerAnalyticsConfig appsFlyerConfig;

        public HbiAnalyticsConfig HbiConfig { get => hbiConfig; }

        public AppsFlyerAnalyticsConfig AppsFlyerConfig { get => appsFlyerConfig; }
    }

    [Serializable]
    public class HbiAnalyticsConfig
    {
        [SerializeField]
        private string projectName = string.Empty;
        [SerializeField]
        private string sku = string.Empty;
        /// <summary>
        /// Debug mode defaults to on in both blocks, so a new asset stays in debug mode until it is
        /// cleared in the inspector.
        /// </summary>
        [SerializeField]
        private bool isDebugMode = true;
        [SerializeField]
        private LogLevel logLevel = LogLevel.warning;

        public string ProjectName => projectName;
        public string Sku => sku;
        public bool IsDebugMode => isDebugMode;
        public LogLevel LogLevel => logLevel;
    }

    /// <summary>
    /// The dev key is empty by default.
    /// </summary>
    [Serializable]
    public class AppsFlyerAnalyticsConfig
    {
        [SerializeField]
        private string devKey = string.Empty;
        [SerializeField]
        private bool isDebugMode = true;

        public bool IsDebugMode => isDebugMode;

        public string DevKey => devKey;
    }
}
