using System;

namespace H.Common.Utils {
    /// <summary>
    /// Turns a tick count into a DateTime after moving it from the 1970 base.
    /// </summary>
    public static class TimeConverter {
        public static DateTime GetDate(long timestamp) {
            return new DateTime((timestamp - new DateTime(1970, 1, 1).Ticks) / 10000000L);
        }
    }
}
