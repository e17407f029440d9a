using UnityEngine;

namespace Alsanor.Hex4
{
	// A title drawn along an arc (the bending is the renderer's): its label shows the text.
	public class CurveLabel : MonoBehaviour
	{
		public UILabel label;

		public void SetText(string text)
		{
			label.text = text;
		}
	}
}
