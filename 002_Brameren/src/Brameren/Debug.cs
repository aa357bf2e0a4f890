using System;
using System.Diagnostics;
using System.Globalization;

namespace Brameren
{
    /// <summary>
    /// Logging front of the Brameren code over UnityEngine.Debug, with format-string variants,
    /// a stopwatch (Tick/Tock) and profiler sample markers.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            UnityEngine.Debug.Log(message);
        }

        public static void LogWarning(object message)
        {
            UnityEngine.Debug.LogWarning(message);
        }

        public static void LogError(object message)
        {
            UnityEngine.Debug.LogError(message);
        }

        public static void LogException(Exception exception)
        {
            UnityEngine.Debug.LogException(exception);
        }

        public static void Logf(string format, params object[] args)
        {
            UnityEngine.Debug.Log(Format(format, args));
        }

        public static void Infof(string format, params object[] args)
        {
            UnityEngine.Debug.Log(Format(format, args));
        }

        public static void LogWarningf(string format, params object[] args)
        {
            UnityEngine.Debug.LogWarning(Format(format, args));
        }

        public static void LogWarningf(LogMode mode, string format, params object[] args)
        {
            UnityEngine.Debug.LogWarning("[" + mode + "] " + Format(format, args));
        }

        public static void LogWarningf(UnityEngine.Object context, string format, params object[] args)
        {
            UnityEngine.Debug.LogWarning(Format(format, args), context);
        }

        public static void LogErrorf(string format, params object[] args)
        {
            UnityEngine.Debug.LogError(Format(format, args));
        }

        /// <summary>
        /// Starts a measurement: t gets the current stopwatch count.
        /// </summary>
        public static void Tick(ref long t)
        {
            t = Stopwatch.GetTimestamp();
        }

        /// <summary>
        /// Ends a measurement started by Tick: s gets the seconds since then.
        /// </summary>
        public static void Tock(long t, ref double s)
        {
            s = (Stopwatch.GetTimestamp() - t) / (double)Stopwatch.Frequency;
        }

        /// <summary>
        /// Profiler markers around a named piece of work. There is no profiler to report to in
        /// this build, so they record nothing.
        /// </summary>
        public static void BeginSample(string name)
        {
        }

        public static void EndSample()
        {
        }

        private static string Format(string format, object[] args)
        {
            return args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
        }
    }
}
