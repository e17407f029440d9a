namespace Alsanor.Hex4
{
	/// <summary>Writes a line straight to Unity's log.</summary>
	public static class UnityLogHandler
	{
		public static void Log(string message)
		{
			UnityEngine.Debug.Log(message);
		}
	}
}
