using UnityEngine;

namespace Alsanor.Hex4
{
	// The tip over a locked mini level (or a long challenge): the stars gained, the stars needed, and a
	// bar filled by the share gained.
	public class MiniStarTip : MonoBehaviour
	{
		public UILabel currentLabel;
		public UILabel totalLabel;
		public UISprite progressBar;

		public void SetStarProgress(string current, string total, float progress)
		{
			currentLabel.text = current;
			totalLabel.text = total;
			// Clamp01 keeps the bar between empty and full: a progress of 1.3 fills it and -0.2
			// empties it.
			progressBar.fillAmount = Mathf.Clamp01(progress);
		}
	}
}
