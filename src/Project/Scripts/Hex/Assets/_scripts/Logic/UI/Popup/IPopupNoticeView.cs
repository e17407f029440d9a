/*
 * Notice popup: it raises close and a jump by string, handles Esc, lists the notices and sets a
 * tip text.
 */
using System;
using Pitaya.Services;

namespace Alsanor.Hex4
{
	public interface IPopupNoticeView : IWireableView
	{
		event Action onClose;
		event Action<string> onNoticeJump;
		void OnEsc();
		void SetNoticeList(INoticeList _noticeList, IPitayaService _pitayaService);
		void SetNotShowTip(string tip);
	}
}
