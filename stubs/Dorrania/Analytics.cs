// Stand-in for the maker's in-house analytics client (dorrania.Analytics): prints what it was given.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace dorrania
{
    public enum LogLevel { debug, info, warning, error }

    public class Analytics
    {
        static readonly string userId = Guid.NewGuid().ToString();
        readonly string sessionId = Guid.NewGuid().ToString();
        readonly string projectName;

        public Analytics(string projectName, string sku, bool debug)
        {
            this.projectName = projectName;
            Debug.Log("[dorrania] project=" + projectName + " sku=" + sku + " debug=" + debug);
        }

        public string UserId() { return userId; }
        public string SessionId() { return sessionId; }

        public void LogEvent(Dictionary<string, object> data)
        {
            Debug.Log("[dorrania] " + projectName + " event {" + Format(data) + "}");
        }

        public void LogMonetizeEvent(Dictionary<string, object> data, long cents)
        {
            Debug.Log("[dorrania] " + projectName + " monetize " + cents + " cents {" + Format(data) + "}");
        }

        static string Format(Dictionary<string, object> data)
        {
            return data == null ? "" : string.Join(", ", data.Select(kv => kv.Key + "=" + kv.Value));
        }
    }
}
