/*
 * Login button view: it raises click, reports whether logout is possible, and takes its text and
 * its active and visible flags.
 */
using System;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public interface IConnectButtonView : IMediatableView
	{
		event Action onClick;
		bool canLogout { get; }
		string loginButtonText { set; }
		bool isActive { set; }
		bool isVisible { set; }
		void Refresh();
	}
}
