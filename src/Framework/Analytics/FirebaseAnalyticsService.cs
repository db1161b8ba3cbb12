/*
 * Sends analytics events to Firebase Analytics, turning each event's key/value dictionary into
 * Firebase parameters through one shared static helper. Custom events keep the caller's event
 * name. Monetization events are always logged under the fixed name "monetization", with the amount
 * in cents added as a "price" entry.
 */
using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;
using H.Framework.Config;

namespace H.Framework.Analytics
{
    public class FirebaseAnalyticsService : IAnalyticsService
    {
        public FirebaseAnalyticsService()
        {
        }

        public void Initialize(AnalyticsConfig config)
        {
        }

        public void LogCustomEvent(
            string eventName,
            Dictionary<string, object> eventData)
        {
            // A null eventData makes the helper's foreach throw before anything is logged.
            Parameter[] parameters = GetAsParametersArray(eventData);
            FirebaseAnalytics.LogEvent(eventName, parameters);
        }

        /// <summary>
        /// Copies the caller's data before adding "price".
        /// </summary>
        public void LogMonetizeEvent(Dictionary<string, object> eventData,
                                     long cents)
        {
            var data = eventData.ToDictionary(d => d.Key,
                                                    d => d.Value);
            // Add throws if the caller's data already holds a "price" key. For example, cents 499
            // becomes the parameter "price" with the value "499".
            data.Add("price", cents);
            Parameter[] parameters = GetAsParametersArray(data);
            FirebaseAnalytics.LogEvent("monetization", parameters);
        }

        /// <summary>
        /// Null values are dropped rather than sent, and every value is sent as a string, so
        /// numbers arrive as text.
        /// </summary>
        private static Parameter[] GetAsParametersArray(
            Dictionary<string, object> eventData)
        {
            var parameters = new List<Parameter>();
            foreach (KeyValuePair<string, object> pair in eventData)
            {
                if (pair.Value != null)
                {
                    parameters.Add(new Parameter(pair.Key, pair.Value.ToString()));
                }
            }
            // If every value is null, the array is empty and the event is still logged with no
            // parameters.
            return parameters.ToArray();
        }
    }
}
