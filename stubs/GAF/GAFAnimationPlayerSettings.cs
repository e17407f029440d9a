// Stand-in for GAF's clip player settings (GAF is not served by any registry here).
using System;

namespace GAFInternal.Core
{
	// What the callers set on a clip's settings; a prefab file may set them too (settings.playAutomatically = false).
	[Serializable]
	public class GAFAnimationPlayerSettings
	{
		// The clip plays from its first frame when it starts (see GAFMovieClip).
		public bool playAutomatically = true;
		// Where the clip's sprites are drawn: kept only, there is no renderer here.
		public string spriteLayerName = "Default";
		public int spriteLayerValue;
	}
}
