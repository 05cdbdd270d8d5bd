// Plain stand-in for the Unity engine's Debug: log lines go to standard output.
namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>A player build, not a development build.</summary>
        public static bool isDebugBuild { get { return false; } }

        public static void Log(object message) { System.Console.Out.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Log("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Log("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(System.Exception exception) { LogError(exception); }
        /// <summary>
        /// Draws nothing in this stub, while Unity shows the line in the Scene view for the given
        /// duration.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }
    }
}
