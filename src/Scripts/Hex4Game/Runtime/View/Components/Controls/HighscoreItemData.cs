using UnityEngine;

namespace Alsanor.Hex4
{
	// One friend's line in the level's high score list.
	public class HighscoreItemData
	{
		// what the player can send that friend from the list (nothing to himself)
		public enum FacebookSendType
		{
			None,
			Life,
			Energy
		}

		public int index { get; set; }

		public string name { get; set; }

		public int score { get; set; }

		public Sprite sprite { get; set; }

		public string facebookId { get; set; }

		public FacebookSendType sendType { get; set; }

		public bool sendAvailable { get; set; }
	}
}
