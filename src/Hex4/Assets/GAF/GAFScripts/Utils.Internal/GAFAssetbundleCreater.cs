/*
 * Loads a GAF animation asset from a bundle file through a memory-based hot-update reader, then
 * builds a GameObject holding a baked or regular movie clip and initializes that clip from the
 * asset. The reader and the clip are kept in static fields so that the resource delegate given to
 * the clip can read the texture resource from the same open reader during reload. After that read,
 * the delegate closes the reader and clears both fields. Each load must finish its reload before
 * the next call starts, because a new call replaces both fields.
 */
using System;
using UnityEngine;

using GAF.Assets;
using GAF.Core;
using GAFInternal.Assets;
using GAFInternal.Core;

public class GAFAssetbundleCreater
{
	/// <summary>
	/// Creates a regular (non-baked) clip.
	/// </summary>
	static public GAFBaseClip createFlashByAssetBundle(string assetbundlePath, Action<GAFBaseClip> onInitClip=null) {
		return createFlashByAssetBundle(assetbundlePath, false, onInitClip);
	}

	static public GAFBaseClip createFlashByAssetBundle(string assetbundlePath,
                                                               bool isBakeObjects,
                                                               Action<GAFBaseClip> onInitClip=null)
	{
		GAFBaseClip retMC = null;

		// The bundle's last file name, with the true flag passed through, is the asset name read
		// from the bundle.
		var assetbundleName = shaco.Base.FileHelper.GetLastFileName(assetbundlePath, true);

		_hotupdateCurrentLoad = new shaco.HotUpdateImportMemory();
		_hotupdateCurrentLoad.CreateByMemoryAutoPlatform(assetbundlePath);

		GAFAnimationAsset data = _hotupdateCurrentLoad.Read<GAFAnimationAsset>(assetbundleName);
		// If the asset is missing, the reader is closed and null is returned before any GameObject
		// is created.
		if (null == data)
		{
			_hotupdateCurrentLoad.Close(false);
			_hotupdateCurrentLoad = null;
			return retMC;
		}

		GameObject go = new GameObject(data.name);
		if (isBakeObjects) {
			_currentClip = go.AddComponent<GAFBakedMovieClip>();
		} else {
			_currentClip = go.AddComponent<GAFMovieClip>();
		}

		// The callback runs before initialize, so it gets the clip with its component attached but
		// not yet initialized.
		if(onInitClip!=null)
			onInitClip(_currentClip);

		_currentClip.initialize(data);
		retMC = _currentClip;

		// The custom delegate is switched on before reload, so reload fetches textures through
		// _getResource from the reader that is still open.
		_currentClip.useCustomDelegate = true;
		_currentClip.customGetResourceDelegate = _getResource;
		_currentClip.reload();

		return retMC;
	}

	static GAFBaseClip _currentClip = null;
	static shaco.HotUpdateImportMemory _hotupdateCurrentLoad = null;
	/// <summary>
	/// Reads the named texture resource from the pending reader, then closes the reader and
	/// detaches itself from the clip whether or not the read succeeded. It therefore serves one
	/// resource request per load, and any later call only logs an error and returns null.
	/// </summary>
	static GAFTexturesResource _getResource(string resourceName) {
		if (_hotupdateCurrentLoad == null || _currentClip == null) {
			Debug.LogError("GAFAssetbundleCreater error: current hotupdate target is null!");
			return null;
		}

		GAFTexturesResource resourceAsset = null;
		resourceAsset = _hotupdateCurrentLoad.Read<GAFTexturesResource>(resourceName);
		if (null == resourceAsset) {
			Debug.LogError("GAFAssetbundleCreater error: get resource is null: resourceName=" + resourceName);
		}

		_hotupdateCurrentLoad.Close(false);
		_hotupdateCurrentLoad = null;
		_currentClip.useCustomDelegate = false;
		_currentClip.customGetResourceDelegate = null;
		_currentClip = null;

		return resourceAsset;
	}
}
