// Stand-in for shaco's Log (the shaco framework is not served by any registry here).
using UnityEngine;

namespace shaco
{
	public static class Log
	{
		public static void Info(string message)
		{
			Debug.Log(message);
		}

		public static void Error(string message)
		{
			Debug.LogError(message);
		}
	}
}
