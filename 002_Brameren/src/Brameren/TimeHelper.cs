using System;
using UnityEngine;

namespace Brameren
{
    /// <summary>
    /// Clocks in milliseconds. clientTime is the device's epoch time, advancing with the engine's
    /// realtime clock; now is the server's epoch time, i.e. clientTime moved by the difference the
    /// last SetServerTime found. Server timestamps are milliseconds since 1970-01-01 UTC.
    /// </summary>
    public static class TimeHelper
    {
        public const int SECONDS_IN_A_DAY = 24 * 60 * 60;

        private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // device epoch time at realtime 0
        private static readonly long clientBase = (long)(DateTime.UtcNow - epoch).TotalMilliseconds - timeSinceStartup;
        private static long serverDelta;

        /// <summary>
        /// Milliseconds of engine realtime since the start.
        /// </summary>
        public static long timeSinceStartup
        {
            get { return (long)(Time.realtimeSinceStartup * 1000.0); }
        }

        public static long clientTime
        {
            get { return clientBase + timeSinceStartup; }
        }

        public static long now
        {
            get { return clientTime + serverDelta; }
        }

        public static DateTime nowDT
        {
            get { return MillisecondsSinceEpochToUTCTime(now); }
        }

        public static DateTime nowLocalDT
        {
            get { return nowDT.ToLocalTime(); }
        }

        /// <summary>
        /// Takes the server's time from a reply: its timestamp plus the server's own offset.
        /// </summary>
        public static void SetServerTime(long timestamp, long offset)
        {
            serverDelta = timestamp + offset - clientTime;
        }

        public static float secondsSince(long timestamp)
        {
            return (now - timestamp) / 1000f;
        }

        public static float minutesSince(long timestamp)
        {
            return (now - timestamp) / 60000f;
        }

        public static DateTime MillisecondsSinceEpochToUTCTime(long milliseconds)
        {
            return epoch.AddMilliseconds(milliseconds);
        }
    }
}
