// Stand-in for the AppsFlyer SDK: prints what it was given.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Every method here only logs its arguments; the real SDK sends them to AppsFlyer.
/// </summary>
public static class AppsFlyer
{
    public static void setIsDebug(bool shouldEnable) { Debug.Log("[AppsFlyer] setIsDebug " + shouldEnable); }
    public static void setAppID(string appleAppId) { Debug.Log("[AppsFlyer] setAppID " + appleAppId); }
    public static void init(string devKey) { Debug.Log("[AppsFlyer] init " + devKey); }
    public static void setCustomerUserID(string id) { Debug.Log("[AppsFlyer] setCustomerUserID " + id); }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        string data = eventValues == null ? "" : string.Join(", ", eventValues.Select(kv => kv.Key + "=" + kv.Value));
        Debug.Log("[AppsFlyer] trackRichEvent " + eventName + " {" + data + "}");
    }
}
