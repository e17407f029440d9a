/*
 * A level's objectives banner: its description text, ObjectiveProgress list and bonus item, plus
 * continue, hidden and click events.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IObjectivesBannerView : IWireableView
	{
		event Action onContinue;
		event Action onHidden;
		event Action onClick;
		string objectivesDescriptionText { set; }
		IList<ObjectiveProgress> progress { set; }
		void SetBonusItem(string iconName, string itemName, int rare);
	}
}
