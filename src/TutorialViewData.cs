using System.Collections.Generic;
using Alsanor.Utils.Math;

namespace Alsanor.Hex4
{
	// What a tutorial step shows: built from a TutorialStep, handed to the tutorial views.
	public class TutorialViewData
	{
		public string text { get; set; }

		public IList<Vector2F> helpingHand { get; set; }

		public CharacterPosition position { get; set; }

		public CharacterState characterState { get; set; }

		public string highlightButton { get; set; }

		public string highlightPanel { get; set; }

		public string specialMethod { get; set; }

		public int handIndex { get; set; }

		public float delay { get; set; }

		public bool transparent { get; set; }
	}
}
