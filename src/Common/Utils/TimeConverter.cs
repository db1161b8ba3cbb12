using System;

namespace H.Common.Utils {
    /// <summary>
    /// Turns a count of seconds since year 1, as ScoreNode stores it, into a DateTime.
    /// </summary>
    public static class TimeConverter {
        public static DateTime GetDate(long timestamp) {
            return new DateTime(timestamp * TimeSpan.TicksPerSecond);
        }
    }
}
