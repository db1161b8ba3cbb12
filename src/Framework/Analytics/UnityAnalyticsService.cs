/*
 * Sends custom events to Unity Analytics with name and data unchanged; Initialize needs no config
 * here and monetize events are ignored.
 */
using System.Collections.Generic;

namespace H.Framework.Analytics
{
    public class UnityAnalyticsService : IAnalyticsService
    {
        public UnityAnalyticsService()
        {
        }

        public void Initialize(Config.AnalyticsConfig config)
        {
        }

        public void LogCustomEvent(string eventName, Dictionary<string, object> eventData)
        {
            UnityEngine.Analytics.Analytics.CustomEvent(eventName, eventData);
        }
        public void LogMonetizeEvent(Dictionary<string, object> eventData, long cents)
        {
        }
    }
}
