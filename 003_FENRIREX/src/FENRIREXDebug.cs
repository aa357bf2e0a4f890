/*
 * Forwards messages to Unity's Debug logging only when the shared static DebugLevel passes the
 * threshold for that kind of call. Logs and warnings need a level above Important, and logs also
 * pass above Normal when isNormal is set. Errors and exceptions only need a level above
 * OnlyErrors.
 */
using System;
using UnityEngine;

namespace FENRIREX
{
    public static class FENRIREXDebug
    {
        /// <summary>
        /// Set by FENRIREXSettings.Awake. It stays at the enum default until then.
        /// </summary>
        public static DebugLogLevels DebugLevel {
            get;
            internal set;
        }

        /// <summary>
        /// isNormal adds a second way through: when it is set, a level above Normal is enough even
        /// if the level is not above Important. When it is false, the test is the same as
        /// LogWarning's.
        /// </summary>
        public static void Log(object message, bool isNormal = false)
        {
            if (DebugLevel > DebugLogLevels.Important || (isNormal && DebugLevel > DebugLogLevels.Normal))
                UnityEngine.Debug.Log(message);
        }

        public static void Log(object message, UnityEngine.Object context, bool isNormal)
        {
            if (DebugLevel > DebugLogLevels.Important || (isNormal && DebugLevel > DebugLogLevels.Normal))
                UnityEngine.Debug.Log(message, context);
        }

        public static void LogWarning(object message)
        {
            if (DebugLevel > DebugLogLevels.Important)
                UnityEngine.Debug.LogWarning(message);
        }

        public static void LogWarning(object message, UnityEngine.Object context)
        {
            if (DebugLevel > DebugLogLevels.Important)
                UnityEngine.Debug.LogWarning(message, context);
        }

        /// <summary>
        /// Errors and exceptions are tested against OnlyErrors instead of Important, so their
        /// cut-off is set separately from the one for logs and warnings.
        /// </summary>
        public static void LogError(object message)
        {
            if (DebugLevel > DebugLogLevels.OnlyErrors)
                UnityEngine.Debug.LogError(message);
        }

        public static void LogError(object message, UnityEngine.Object context)
        {
            if (DebugLevel > DebugLogLevels.OnlyErrors)
                UnityEngine.Debug.LogError(message, context);
        }

        public static void LogException(System.Exception exception)
        {
            if (DebugLevel > DebugLogLevels.OnlyErrors)
                UnityEngine.Debug.LogException(exception);
        }

        public static void LogException(System.Exception exception, UnityEngine.Object context)
        {
            if (DebugLevel > DebugLogLevels.OnlyErrors)
                UnityEngine.Debug.LogException(exception, context);
        }
    }
}
