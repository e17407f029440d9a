// Stand-in for shaco's HotUpdateHelper (the shaco framework is not served by any registry here).
using System.IO;
using UnityEngine;

namespace shaco
{
	// The hot update keeps what it downloads under Application.persistentDataPath/HotUpdate: the bundles
	// (see HotUpdateImportMemory) and the main MD5 list of the bundle config it compares against.
	public static class HotUpdateHelper
	{
		const string MainMD5File = "assetbundle_config_main_md5.txt";

		internal static string Folder { get { return Path.Combine(Application.persistentDataPath, "HotUpdate"); } }

		internal static string BundleFolder(string pathAssetBundle)
		{
			return Path.Combine(Folder, (pathAssetBundle ?? "").Replace('\\', '/').Trim('/').ToLowerInvariant());
		}

		// The text of a text asset; "" for none (an error is logged for an asset of another kind).
		public static string AssetToString(UnityEngine.Object asset)
		{
			var text = asset as TextAsset;
			if (text != null) return text.text;
			if (asset != null) Log.Error("HotUpdateHelper AssetToString error: not a text asset: " + asset);
			return string.Empty;
		}

		// Deletes the main MD5 list, so that the next hot update downloads the bundle config again.
		public static void DeleteAssetbundleConfigMainMD5()
		{
			string file = Path.Combine(Folder, MainMD5File);
			if (File.Exists(file)) File.Delete(file);
		}
	}
}
