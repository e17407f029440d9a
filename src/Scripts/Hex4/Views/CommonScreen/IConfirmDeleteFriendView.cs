/*
 * Friend-deletion confirm: close and confirm events, a description, a sprite icon, and
 * ShowMessage.
 */
using System;
using UnityEngine;

namespace Alsanor.Hex4
{
	public interface IConfirmDeleteFriendView : IWireableView
	{
		event Action OnClose;
		event Action OnConfirm;
		string descStr { get; set; }
		Sprite icon { get; set; }
		void ShowMessage();
	}
}
