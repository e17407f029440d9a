// Stand-in for shaco's ResourcesEx (the shaco framework is not served by any registry here).
using System;
using UnityEngine;

namespace shaco
{
	// Loads resources by their Resources path. shaco first looks for a hot-update ("local") copy that was
	// downloaded; nothing is downloaded here, so every load is UnityEngine.Resources.Load (files under
	// the Resources folder next to the running assembly).
	public static class ResourcesEx
	{
		// Where the Resources folder stands in an asset bundle path.
		public const string DEFAULT_PREFIX_PATH = "assets/resources/";

		public static UnityEngine.Object LoadResourcesOrLocal(string path)
		{
			return Resources.Load(path);
		}

		public static UnityEngine.Object LoadResourcesOrLocal(string path, Type type)
		{
			return Resources.Load(path, type);
		}

		public static T LoadResourcesOrLocal<T>(string path) where T : UnityEngine.Object
		{
			return Resources.Load<T>(path);
		}
	}
}
