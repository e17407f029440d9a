// Stand-in for GAF's GAFTexturesResource (GAF is not served by any registry here).
namespace GAFInternal.Assets
{
	// The texture atlas of a clip; nothing is drawn here.
	public class GAFTexturesResource : UnityEngine.Object
	{
	}
}
