/*
 * Wraps the HBI analytics client, which Initialize builds from the config's project name, SKU and
 * debug flag, so Initialize must run before either log call. The event name is not passed on: the
 * client gets only the data, which AnalyticsModule has already tagged with the name.
 */
using System.Collections.Generic;
using H.Framework.Config;
using UnityEngine;

namespace H.Framework.Analytics
{
    public class DorraniaAnalyticsService : IAnalyticsService
    {
        private dorrania.Analytics hbi;

        public DorraniaAnalyticsService() { }

        public void Initialize(AnalyticsConfig config)
        {
            HbiAnalyticsConfig hbiConfig = config.HbiConfig;
            hbi = new dorrania.Analytics(hbiConfig.ProjectName, hbiConfig.Sku, hbiConfig.IsDebugMode);
            PrintHbiData();
        }

        private void PrintHbiData()
        {
            Debug.Log(string.Format("[HBI] User ID: {0} \n Session ID: {1}", hbi.UserId(), hbi.SessionId()));
        }

        public void LogCustomEvent(string eventName,
                                   Dictionary<string, object> eventData)
        {
            // Empty data is dropped rather than sent as an empty event.
            if (eventData.Count > 0)
            {
                hbi.LogEvent(eventData);
            }
        }
        public void LogMonetizeEvent(Dictionary<string, object> eventData, long cents)
        {
            hbi.LogMonetizeEvent(eventData, cents);
        }
    }
}
