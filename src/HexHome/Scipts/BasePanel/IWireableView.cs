/*
 * Mediatable view with refresh and UI unlock, and hooks to hide while loading and show after.
 */
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public interface IWireableView : IMediatableView
	{
		void Refresh();
		void UnlockUI();
		void HideWhenLoading();
		void ShowAfterLoading();
	}
}
