using System;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public interface IBoostsView : IMediatableView
	{
		// the screen position of the boost button (x, y), and its boost: 1 is the level's first
		event Action<int, int, int> activateBoost;
		bool visible { set; }
		void ActivateAcceptButton(bool active);
	}
}
