using UnityEngine;
using GAFInternal.Core;

namespace Alsanor.Hex4
{
	// Frees what the GAF animations hold: the movies under a view, the atlases no movie uses any more.
	public class ResourcesReloadManager
	{
		private static readonly ResourcesReloadManager _instance = new ResourcesReloadManager();

		public static ResourcesReloadManager Instance {
			get { return _instance; }
		}

		// destroys the GAF movies in the object's hierarchy
		public static void RemoveAllGafMovies(GameObject go)
		{
			foreach (GAFBaseClip clip in go.GetComponentsInChildren<GAFBaseClip>(true))
			{
				Object.Destroy(clip.gameObject);
			}
		}

		// at a start: nothing loaded for an earlier run is kept
		public static void ClearAll()
		{
			Instance.ClearGAF();
		}

		public void ClearGAF()
		{
			Resources.UnloadUnusedAssets();
		}
	}
}
