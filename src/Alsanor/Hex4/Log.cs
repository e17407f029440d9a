namespace Alsanor.Hex4
{
	/// <summary>The game's log, written through UnityEngine.Debug; details, when given, follow the message.</summary>
	public static class Log
	{
		public static void Debug(string message)
		{
			UnityEngine.Debug.Log(message);
		}

		public static void Info(string message)
		{
			UnityEngine.Debug.Log(message);
		}

		public static void InfoFormat(string format, params object[] args)
		{
			UnityEngine.Debug.Log(string.Format(format, args));
		}

		public static void Warning(string message, string details = "")
		{
			UnityEngine.Debug.LogWarning(WithDetails(message, details));
		}

		public static void Error(string message, string details = "")
		{
			UnityEngine.Debug.LogError(WithDetails(message, details));
		}

		/// <summary>Logs an error when the condition is false; returns the condition.</summary>
		public static bool Assert(bool condition, string message, string details = "")
		{
			if (!condition)
			{
				UnityEngine.Debug.LogError("ASSERT FAILED : " + WithDetails(message, details));
			}
			return condition;
		}

		/// <summary>Logs a fatal error when the condition is false; returns the condition.</summary>
		public static bool AssertFatal(bool condition, string message)
		{
			if (!condition)
			{
				UnityEngine.Debug.LogError("FATAL : " + message);
			}
			return condition;
		}

		private static string WithDetails(string message, string details)
		{
			return string.IsNullOrEmpty(details) ? message : message + " : " + details;
		}
	}
}
