/*
 * A map change transition started by StartAnim, which reports the end of its fades through the two
 * callbacks.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IChangeMapView : IWireableView
	{
		Action onFadeInDone { get; set; }
		Action onFadeOutDone { get; set; }
		void StartAnim(int maxLevel, bool eventNodeVisible, int eventMapID);
		void OnDelete();
		void updateLoadingBackgound();
	}
}
