// Stand-in for shaco's HotUpdateDataCache (the shaco framework is not served by any registry here).
namespace shaco
{
	public static class HotUpdateDataCache
	{
		// The asset fileName (its last path part) of the downloaded bundle pathAssetBundle (see
		// HotUpdateImportMemory), or null when the bundle or asset is not there.
		public static UnityEngine.Object Read(string pathAssetBundle, string fileName)
		{
			var bundle = new HotUpdateImportMemory();
			bundle.CreateByMemoryAutoPlatform(pathAssetBundle);
			var asset = bundle.Read<UnityEngine.Object>(shaco.Base.FileHelper.GetLastFileName(fileName, true));
			bundle.Close(false);
			return asset;
		}
	}
}
