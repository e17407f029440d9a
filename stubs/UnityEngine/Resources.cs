// Stand-in for UnityEngine's Resources (Unity engine not available here).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	// Loads assets from the files under the Resources folder next to the running assembly
	// (AppContext.BaseDirectory/Resources/, where src/Assets/Resources/ is copied). A path names a file
	// without its extension, as in Unity. Each asset is built once and then handed out again.
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		// null when no file is there or no asset of that type is built from it.
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			Object asset;
			if (s_Loaded.TryGetValue(path, out asset) && !Object.IsNull(asset))
				return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
			string file = FindFile(path);
			if (file == null) return null;
			asset = BuildAsset(file, systemTypeInstance);
			if (Object.IsNull(asset)) return null;
			s_Loaded[path] = asset;
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
		}

		internal static void Clear()
		{
			s_Loaded.Clear();
		}

		// The file for a Resources path ("Configuration/levels" -> Resources/Configuration/levels.json).
		static string FindFile(string path)
		{
			string full = Path.Combine(Folder, path.Replace('\\', '/'));
			string directory = Path.GetDirectoryName(full), name = Path.GetFileName(full);
			if (string.IsNullOrEmpty(name) || !Directory.Exists(directory)) return null;
			var files = Directory.GetFiles(directory, name + ".*");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (var file in files)
				if (Path.GetFileNameWithoutExtension(file) == name && !file.EndsWith(".meta", StringComparison.Ordinal)) return file;
			return null;
		}

		// Where the asset of that type is made from its file: a prefab (GameObjects made while
		// GameObject.s_AssetDepth > 0 are assets: outside the scene and given no messages until
		// instantiated), a TextAsset... Nothing is built yet.
		static Object BuildAsset(string file, Type type)
		{
			return null;
		}
	}
}
