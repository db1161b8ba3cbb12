/*
 * Holds the application and device identifiers. Both start empty and can be set only inside this
 * assembly. AppDeviceID joins the two.
 */
using UnityEngine;

namespace H.Internal
{
    public static class DeviceDataHelper
    {
        public static string ApplicationIdentifier {
            get {
                return applicationIdentifier;
            }
            internal set {
                applicationIdentifier = value;
            }
        }
        public static string DeviceID {
            get {
                return deviceID;
            }
            internal set {
                deviceID = value;
            }
        }
        public static string AppDeviceID {
            get {
                // The device id comes first and there is no separator, so ids "d1" and "app" give
                // "d1app".
                return string.Format("{0}{1}", DeviceID, ApplicationIdentifier);
            }
        }

        static string applicationIdentifier = string.Empty;
        static string deviceID = string.Empty;
    }
}
