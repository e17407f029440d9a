/*
 * Conflict dialog contract: two choice events, three text setters, and calls that show the
 * conflict or a wait view, or hide it.
 */
using System;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public interface IIdentityConflictView : IMediatableView
	{
		event Action chooseCurrentId;
		event Action chooseNewId_ow_client;
		string chooseNewText_S2C { set; }
		string infoText { set; }
		string titleText { set; }
		void Hide();
		void ShowConflict();
		void ShowWaitView();
		void HideWaitView();
	}
}
