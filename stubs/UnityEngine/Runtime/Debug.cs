// Stand-in for the Unity engine's Debug: logs go to the sink the host sets (standard error by default).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>Where log lines go; the host or a test may replace it.</summary>
		public static Action<LogType, string> Sink = (t, m) => Console.Error.WriteLine("[" + t + "] " + m);
		/// <summary>
		/// This is always true here, while Unity gives true only in the editor and in development
		/// builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		public static bool developerConsoleVisible { get; set; }

		public static void Log(object message) { Sink(LogType.Log, message == null ? "Null" : message.ToString()); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Sink(LogType.Warning, message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Sink(LogType.Error, message == null ? "Null" : message.ToString()); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Sink(LogType.Exception, exception.ToString()); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		/// <summary>
		/// The draw calls and Break do nothing here, while Unity draws these lines in the Scene
		/// view and Break pauses the editor.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
		public static void Break() { }
		public static void ClearDeveloperConsole() { }
	}

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
}
