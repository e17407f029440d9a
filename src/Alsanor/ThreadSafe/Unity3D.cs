using System;

namespace Alsanor.ThreadSafe
{
	/// <summary>Unity values that may only be read on the main thread, copied by Init (called there, or by the
	/// first read, which the callers make on the main thread) so that any thread can read them afterwards.</summary>
	public static class Unity3D
	{
		static bool _initialized;

		public static void Init()
		{
			Paths._persistentDataPath = UnityEngine.Application.persistentDataPath;
			Paths._applicationDataPath = UnityEngine.Application.dataPath;
			_initialized = true;
		}

		public static class Paths
		{
			internal static string _persistentDataPath;
			internal static string _applicationDataPath;

			public static string PersistentDataPath { get { if (!_initialized) Init(); return _persistentDataPath; } }
			public static string ApplicationDataPath { get { if (!_initialized) Init(); return _applicationDataPath; } }
		}
	}
}
