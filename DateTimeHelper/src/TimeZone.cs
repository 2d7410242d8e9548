/*
 * Converts a time flagged as UTC to local time, returning any other time unchanged.
 */
using System;

namespace DateTimeHelper {
    public static class TimeZone {
        public static DateTime GetLocalTime(DateTime time, bool timeIsUtc) {
            if (!timeIsUtc) {
                return time;
            }
            // Forcing the UTC kind makes ToLocalTime convert even values whose Kind was
            // Unspecified or Local.
            return DateTime.SpecifyKind(time, DateTimeKind.Utc).ToLocalTime();
        }
    }
}
