/*
 * A common dialog: title, description, icon, number, image and button texts, a state value, close
 * and confirm events, and ShowMessage.
 */
using System;

namespace Alsanor.Hex4
{
	public interface ICommonView : IWireableView
	{
		event Action OnClose;
		event Action OnConfirm;
		string confirmStr { set; }
		void SetCloseBtn(bool visible);
		string cancelStr { set; }
		string descStr { set; }
		string titleStr { set; }
		string iconStr { get; set; }
		int num { get; set; }
		int state { get; set; }
		string imageTextureName { get; set; }
		void ShowMessage();
	}
}
