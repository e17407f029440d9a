/*
 * The notice dialog: cancel and notice events, plus an escape handler.
 */
using System;

namespace Alsanor.Hex4
{
	public interface INoticeView : IWireableView
	{
		event Action onCancel;
		event Action onNotice;
		void OnEsc();
	}
}
