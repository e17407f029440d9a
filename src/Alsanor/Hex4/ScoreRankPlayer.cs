using UnityEngine;

namespace Alsanor.Hex4 {
	// One player's line in the score rank: name, score, rank, head, and a mark on the player's own line.
	public class ScoreRankPlayer : MonoBehaviour {
		public UILabel nameLabel;
		public UILabel scoreLabel;
		public UILabel rankLabel;
		public UISprite headSprite;
		/// <summary>
		/// Shown only on the local player's line; AddPlayer sets it from player.self.
		/// </summary>
		public GameObject selfLabel;

		// head: the head's sprite name (the head id)
		public void SetHead(string head) {
			headSprite.spriteName = head;
		}

		/// <summary>
		/// Plain number; the two-digit padding used for sorting is on the object name.
		/// </summary>
		public void SetRank(int rank) {
			rankLabel.text = rank.ToString();
		}
	}
}
