/*
 * Shows a surrender dialog. Refresh copies four of the text properties into their labels, so those
 * must be set first. The retry and close buttons forward to the onRetry and onQuit events.
 */
using UnityEngine;

namespace Alsanor.Hex4 {
	public class SurrenderView : WireableView, ISurrenderView {
		public UILabel title;
		public UILabel bubble;
		public UILabel main;
		public UILabel button;

		public event System.Action onRetry = delegate { };
		public event System.Action onQuit = delegate { };

		public string objectivesDescriptionText 			{ private get; set; }
		public string titleText 			{ private get; set; }
		public string bubbleText 			{ private get; set; }
		public string mainText 			{ private get; set; }
		public string buttonText 			{ private get; set; }

		public override void Refresh() {
			title.text = titleText;
			bubble.text = bubbleText;
			main.text = mainText;
			button.text = buttonText;
		}

		public void OnRetry() {
			if(onRetry != null) {
				onRetry();
			}
		}

		public void OnClose() {
			if(onQuit != null) {
				onQuit();
			}
		}
	}
}
