// Stand-in for GAF's GAFAnimationAsset (GAF is not served by any registry here).
namespace GAF.Assets
{
	// The converted animation a clip is initialized with; callers read only its name.
	public class GAFAnimationAsset : UnityEngine.Object
	{
	}
}
