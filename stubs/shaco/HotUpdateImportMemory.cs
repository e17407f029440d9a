// Stand-in for shaco's HotUpdateImportMemory (the shaco framework is not served by any registry here).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace shaco
{
	// Reads an asset bundle that the hot update downloaded. There is no bundle format here: a bundle is
	// the folder HotUpdateHelper.Folder/<bundle path in lower case>, each of its files an asset named
	// after the file without extension. Nothing downloads bundles here: a bundle that was not downloaded
	// is the one the app ships with, the Resources folder beside a bundle path under
	// ResourcesEx.DEFAULT_PREFIX_PATH ("assets/resources/configuration/general": Resources/configuration).
	public class HotUpdateImportMemory
	{
		Dictionary<string, byte[]> m_Files;
		string m_Shipped;

		// Reads the bundle's files into memory (the bundle built for the running platform).
		public void CreateByMemoryAutoPlatform(string pathAssetBundle)
		{
			m_Files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
			m_Shipped = null;
			string folder = HotUpdateHelper.BundleFolder(pathAssetBundle);
			string path = (pathAssetBundle ?? "").Replace('\\', '/').ToLowerInvariant();
			if (!Directory.Exists(folder) && path.StartsWith(ResourcesEx.DEFAULT_PREFIX_PATH)) m_Shipped = Path.GetDirectoryName(path.Substring(ResourcesEx.DEFAULT_PREFIX_PATH.Length));
			if (!Directory.Exists(folder)) return;
			foreach (var file in Directory.GetFiles(folder))
				m_Files[Path.GetFileNameWithoutExtension(file)] = File.ReadAllBytes(file);
		}

		// The asset of that name: a TextAsset of its bytes where T takes one; else, there being no asset
		// data here, a blank T named after it (null for GameObjects and components: no prefabs in bundles).
		public T Read<T>(string fileName) where T : UnityEngine.Object
		{
			if (m_Shipped != null && fileName != null) return Resources.Load<T>(m_Shipped + "/" + Path.GetFileNameWithoutExtension(fileName));
			byte[] bytes;
			if (m_Files == null || fileName == null || !m_Files.TryGetValue(Path.GetFileNameWithoutExtension(fileName), out bytes)) return null;
			string name = Path.GetFileNameWithoutExtension(fileName);
			if (typeof(T).IsAssignableFrom(typeof(TextAsset))) return (T)(UnityEngine.Object)new TextAsset(name, bytes);
			if (typeof(T).IsAbstract || typeof(GameObject).IsAssignableFrom(typeof(T)) || typeof(Component).IsAssignableFrom(typeof(T))) return null;
			var asset = (T)Activator.CreateInstance(typeof(T), true);
			asset.name = name;
			return asset;
		}

		// Drops the bundle from memory (the assets read from it stay).
		public void Close(bool unloadAllLoadedObjects)
		{
			m_Files = null;
			m_Shipped = null;
		}
	}
}
