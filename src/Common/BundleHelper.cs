using H.Internal;
using UnityEngine;

namespace H.Common
{
    public static class BundleHelper
    {
        public static void OpenApp(string appBundle)
        {
            bool hasApp = false;
#if UNITY_ANDROID
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject ca = jc.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");
            AndroidJavaObject launchIntent = null;

            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", appBundle);

            hasApp = (launchIntent != null);

            if (!hasApp)
            {
                var URL = HInternal.App.GetAppURL(appBundle);
                Application.OpenURL(URL);
            }
            else
            {
                ca.Call("startActivity", launchIntent);
            }

            jc.Dispose();
            ca.Dispose();
            packageManager.Dispose();
            if (launchIntent != null)
                launchIntent.Dispose();
#else

#endif
        }
    }
}
