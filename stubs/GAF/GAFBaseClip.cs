// Stand-in for GAF's GAFBaseClip (GAF is not served by any registry here).
using System;
using GAF.Assets;
using GAFInternal.Assets;
using UnityEngine;

namespace GAFInternal.Core
{
	// A clip of a GAF animation (a converted Flash movie). There are no textures or meshes here: the clip
	// keeps its asset and settings; GAFMovieClip plays its frames.
	public class GAFBaseClip : MonoBehaviour
	{
		public GAFAnimationPlayerSettings settings = new GAFAnimationPlayerSettings();

		// While true, reload asks customGetResourceDelegate for the clip's texture resource.
		public bool useCustomDelegate;

		[NonSerialized]
		public Func<string, GAFTexturesResource> customGetResourceDelegate;

		[NonSerialized]
		GAFAnimationAsset m_Asset;

		public void initialize(GAFAnimationAsset asset)
		{
			m_Asset = asset;
		}

		// Loads the clip's texture resource, named after its asset: through customGetResourceDelegate when
		// useCustomDelegate is set (nothing is drawn with it here).
		public void reload()
		{
			if (m_Asset == null || !useCustomDelegate || customGetResourceDelegate == null) return;
			customGetResourceDelegate(m_Asset.name);
		}
	}
}
