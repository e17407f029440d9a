/*
 * Intro screen contract: text setters, a toggle for the login incentive, and events for animation
 * finished, edit and start.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IIntroNewView : IWireableView
	{
		string facebookLoginText { set; }
		string loginIncentiveText { set; }
		string startButtonText { set; }
		void SetLoginIncentiveTextAction(bool isActive);
		event Action onAnimationFinished;
		event Action onEdit;
		event Action onStart;
	}
}
