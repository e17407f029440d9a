using System;

namespace Alsanor.ThreadSafe
{
	/// <summary>Unity values that may only be read on the main thread, copied by Init (called there) so that
	/// any thread can read them afterwards.</summary>
	public static class Unity3D
	{
		public static void Init()
		{
			Paths.PersistentDataPath = UnityEngine.Application.persistentDataPath;
			Paths.ApplicationDataPath = UnityEngine.Application.dataPath;
		}

		public static class Paths
		{
			public static string PersistentDataPath { get; internal set; }
			public static string ApplicationDataPath { get; internal set; }
		}
	}
}
