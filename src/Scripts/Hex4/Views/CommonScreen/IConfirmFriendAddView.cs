/*
 * Friend-add confirm: close and confirm events, a description, an icon name, and ShowMessage.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IConfirmFriendAddView : IWireableView
	{
		event Action OnClose;
		event Action OnConfirm;
		string descStr { get; set; }
		string icon { get; set; }
		void ShowMessage();
	}
}
