using UnityEngine;

namespace H.Framework.Utils
{
    public static class StoreURL
    {
        public static string GetStoreURL(string bundleID)
        {
            string url = "market://details?id=" + bundleID;

            return url;
        }
    }
}
