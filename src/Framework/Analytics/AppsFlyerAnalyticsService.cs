/*
 * Forwards analytics to the AppsFlyer SDK, whose event calls here take string-valued data, so each
 * dictionary is copied into a string dictionary before it is sent. Initialize sets debug mode, the
 * app id and the dev key from the config. It then registers the device's unique identifier as the
 * customer user id.
 */
using System.Collections.Generic;
using System.Linq;
using H.Framework.Config;
using UnityEngine;

namespace H.Framework.Analytics
{
    public class AppsFlyerAnalyticsService : IAnalyticsService
    {
        public AppsFlyerAnalyticsService()
        {
        }

        public void Initialize(AnalyticsConfig config)
        {
            AppsFlyerAnalyticsConfig appsCfg = config.AppsFlyerConfig;
            AppsFlyer.setIsDebug(appsCfg.IsDebugMode);
            AppsFlyer.setAppID(Application.identifier);
            AppsFlyer.init(appsCfg.DevKey);
            AppsFlyer.setCustomerUserID(SystemInfo.deviceUniqueIdentifier);
        }

        public void LogCustomEvent(string eventName, Dictionary<string, object> eventData)
        {
            AppsFlyer.trackRichEvent(eventName, GetAsStringDict(eventData));
        }

        public void LogMonetizeEvent(Dictionary<string, object> eventData, long cents)
        {
            // Copying keeps the caller's dictionary unchanged. Add throws if the data already has
            // a "price" key.
            Dictionary<string, object> data = eventData.ToDictionary(d => d.Key,
                d => d.Value);
            data.Add("price", cents);
            AppsFlyer.trackRichEvent("monetization", GetAsStringDict(data));
        }

        private Dictionary<string, string> GetAsStringDict(Dictionary<string, object> eventData)
        {
            // Null values stay null instead of going through ToString; for example, 250L cents
            // becomes "250".
            return eventData.ToDictionary(a => a.Key, a => a.Value == null ? null : a.Value.ToString());
        }
    }
}
