/*
 * A mediatable info bubble for a boost: it can be shown or hidden, takes text and an icon name,
 * lays out by boost type, and raises accept and cancel.
 */
using System;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public interface IBoostBubbleView : IMediatableView
	{
		event Action cancelBoost;
		event Action acceptBoost;
		bool visible { get; set; }
		string infoBubbleText { set; }
		string iconName { set; }
		void SetLayout(BoostType type, bool requiresSelections, bool isCanceable);
	}
}
