// Stand-in for TextMesh Pro's TextMeshPro (TextMesh Pro is not served by any registry here).
using UnityEngine;

namespace TMPro
{
	// A text drawn in the world: it keeps its text and face colour; nothing is drawn here.
	public class TextMeshPro : MonoBehaviour
	{
		public string text;

		public Color faceColor = Color.white;
	}
}
