/*
 * A mediated view that moves a helping hand along waypoints, and hides it.
 */
using System.Collections.Generic;
using Alsanor.Strange.Mediators;
using Alsanor.Utils.Math;

namespace Alsanor.Hex4
{
	public interface ITutorialView : IMediatableView
	{
		void AnimateHelpingHand(IList<Vector2F> waypoints);
		void HideHelpingHand();
	}
}
