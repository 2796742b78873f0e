// Stand-in for the Unity engine's API: Debug (log lines to the console; drawing calls do nothing) and the
// UnityEngine.Assertions namespace, which the game imports.
using System;
using System.Globalization;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        /// <summary>
        /// Always true here, while Unity gives false in a release player.
        /// </summary>
        public static bool isDebugBuild => true;

        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);

        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(CultureInfo.InvariantCulture, format, args));

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true)
        {
        }

        internal static void Write(LogType type, object message)
        {
            string text = message is Exception e ? e.GetType().FullName + ": " + e.Message + Environment.NewLine + e.StackTrace : message?.ToString() ?? "Null";
            switch (type)
            {
                case LogType.Log:
                    Console.Out.WriteLine(text);
                    break;
                case LogType.Warning:
                    Console.Error.WriteLine("Warning: " + text);
                    break;
                default:
                    Console.Error.WriteLine(type + ": " + text);
                    break;
            }
        }
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>
    /// Empty in this stub, while Unity's Assert has methods such as IsTrue and AreEqual.
    /// </summary>
    public static class Assert
    {
    }
}
