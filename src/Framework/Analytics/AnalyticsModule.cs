/*
 * Sends each analytics call to a fixed list of four services, created on the first call to
 * InitializeModule or on the first read of AnalyticsServices. Init must run before any logging,
 * because it hands every service the config it needs to set up its client. For a custom event, the
 * event name is first added to the caller's dictionary, and then every service receives that same
 * dictionary instance.
 */
using System.Collections.Generic;
using H.Common.Analytics;
using H.Framework.Config;

namespace H.Framework.Analytics
{
    public class AnalyticsModule : IModule
    {
        private AnalyticsConfig analyticsConfig;

        /// <summary>
        /// Every call goes through this getter, so the list exists even if InitializeModule was
        /// never called. The services themselves stay uninitialized until Init runs.
        /// </summary>
        private List<IAnalyticsService> AnalyticsServices
        {
            get { InitializeModule(); return analyticsServices; }
        }

        private List<IAnalyticsService> analyticsServices;

        public void InitializeModule()
        { 
            if (analyticsServices == null)
            {
                analyticsServices = new List<IAnalyticsService>
                {
                    new DorraniaAnalyticsService(),
                    new UnityAnalyticsService(),
                    new FirebaseAnalyticsService(),
                    new AppsFlyerAnalyticsService()
                };
            }
        }

        public void Init(AnalyticsConfig cfg)
        {
            analyticsConfig = cfg;
            AnalyticsServices.ForEach(x => x.Initialize(analyticsConfig));
        }

        internal void LogCustomEvent(string eventName, Dictionary<string, object> eventData)
        {
            // The caller's dictionary is changed in place. Add throws if the dictionary already
            // holds the name key, so passing the same dictionary to LogCustomEvent twice throws.
            UpdateEventData(eventData, eventName);
            AnalyticsServices.ForEach(x => x.LogCustomEvent(eventName, eventData));
        }

        internal void LogMonetizeEvent(Dictionary<string, object> eventData, long cents)
        {
            AnalyticsServices.ForEach(x => x.LogMonetizeEvent(eventData, cents));
        }

        private void UpdateEventData(Dictionary<string, object> eventData, object eventName)
        {
            eventData.Add(AnalyticsConst.PARAM_NAME, eventName);
        }
    }
}
