namespace Alsanor.Tracking.Utils
{
	/// <summary>Receives the log lines of the services SDK and hands them to the game's log.</summary>
	public static class TrackingLogReceiver
	{
		public static void Log(string message)
		{
			UnityEngine.Debug.Log("SDK : " + message);
		}
	}
}
