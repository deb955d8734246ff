// Stands in for the Unity engine: Debug, writing to Engine.Log.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Engine.Log.WriteLine(message ?? "Null"); }

        /// <summary>
        /// Unity flags the log type; this stub prefixes text.
        /// </summary>
        public static void LogWarning(object message) { Engine.Log.WriteLine("Warning: " + (message ?? "Null")); }

        public static void LogError(object message) { Engine.Log.WriteLine("Error: " + (message ?? "Null")); }

        public static void LogException(Exception exception) { Engine.Log.WriteLine("Exception: " + exception); }
    }
}
