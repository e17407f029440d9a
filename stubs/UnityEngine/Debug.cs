// Stand-in for UnityEngine's Debug (Unity engine not available here).
using System;

namespace UnityEngine
{
	// Writes each message as a line to standard output: "[Log] ", "[Warning] ", "[Error] ", "[Exception] ".
	public static class Debug
	{
		public static void Log(object message) { Write("[Log] ", message); }
		public static void Log(object message, Object context) { Write("[Log] ", message); }
		public static void LogWarning(object message) { Write("[Warning] ", message); }
		public static void LogWarning(object message, Object context) { Write("[Warning] ", message); }
		public static void LogError(object message) { Write("[Error] ", message); }
		public static void LogError(object message, Object context) { Write("[Error] ", message); }
		public static void LogException(Exception exception) { Write("[Exception] ", exception); }
		public static void LogException(Exception exception, Object context) { Write("[Exception] ", exception); }

		static void Write(string prefix, object message)
		{
			Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
		}
	}
}
