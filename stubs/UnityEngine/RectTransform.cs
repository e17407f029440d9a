// Stand-in for UnityEngine's RectTransform (Unity engine not available here).
namespace UnityEngine
{
	// The Transform of a UI object: an object gets one in place of its Transform when a RectTransform
	// is added (by a prefab's "+ RectTransform" line, or a component that requires one, as UI.Image).
	public class RectTransform : Transform
	{
		internal RectTransform()
		{
		}
	}
}
