// Stand-in for Unity Analytics (UnityEngine.Analytics): prints each custom event it is given.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? "" : string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value));
            Debug.Log("[UnityAnalytics] " + customEventName + " {" + data + "}");
        }
    }
}
