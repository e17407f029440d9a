/*
 * A popup with a close event and one picture set through SetLangPic.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IPopupCallBackOldPlayerView : IWireableView
	{
		event Action onClose;
		void SetLangPic(string pic);
	}
}
