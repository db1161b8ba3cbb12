/*
 * Converts DateTime values to and from one fixed pattern under the invariant culture, so saved
 * text reads back the same whatever the device locale.
 */
using System;
using System.Globalization;

namespace H.Internal.Save
{
    public static class DateTimeParser
    {
        const string TIME_FORMAT_PATTERN = @"MM\/dd\/yyyy HH:mm:ss";

        public static string DateToString(DateTime dateTime) {
            return dateTime.ToString(TIME_FORMAT_PATTERN, CultureInfo.InvariantCulture);
        }

        public static DateTime StringToDate(string dateTimeString) {
            try {
                return DateTime.ParseExact(dateTimeString, TIME_FORMAT_PATTERN, CultureInfo.InvariantCulture);
            } catch (Exception) {
                // Null or unparseable text yields the current local time instead of an exception.
                return DateTime.Now;
            }
        }
    }
}
