// Stand-in for UnityEngine.Debug, LogType and UnityException (engine not available here): console, EngineHost.Logs and the log callback.
using System;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public class UnityException : Exception { public UnityException(string message) : base(message) { } }

	public static class Debug
	{
		
		[ThreadStatic] static bool inCallback;

		public static void Log(object message) { Write(LogType.Log, message, null); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
		public static void LogError(object message) { Write(LogType.Error, message, null); }
		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
		}

		static void Write(LogType type, object message, string stack)
		{
			string text = message == null ? "Null" : message.ToString();
			lock (EngineHost.Logs)
			{
				EngineHost.Logs.Add((type, text));
				if (EngineHost.LogToConsole)
					Console.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text + (type == LogType.Exception ? "\n" + stack : ""));
			}
			Application.LogCallback cb = Application.logCallback;
			if (cb == null || inCallback) return;
			inCallback = true;
			// When no stack is given, the callback gets the .NET stack trace starting at the
			// caller of Log, not Unity's own formatted trace.
			try { cb(text, stack ?? new System.Diagnostics.StackTrace(2, false).ToString(), type); }
			catch (Exception e) { Console.WriteLine("[Exception in log callback] " + e); }
			finally { inCallback = false; }
		}
	}
}
