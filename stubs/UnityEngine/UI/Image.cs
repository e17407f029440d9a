// Stand-in for Unity UI's Image (Unity engine not available here).
namespace UnityEngine.UI
{
	// Nothing is drawn here: it keeps its sprite.
	[RequireComponent(typeof(RectTransform))]
	public class Image : MonoBehaviour
	{
		public Sprite sprite { get; set; }
	}
}
