/*
 * Text setters, a close event and an energy-image toggle for the help view, which is paired with
 * HelpMediator.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IHelpView : IWireableView
	{
		string titleText { set; }
		string captionText { set; }
		string declineText { set; }
		event Action onClose;
		void ShowEnergyImage(bool vis);
	}
}
