/*
 * New-puzzle dialog: cancel and confirm events, one-button mode, and the picture by id.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IGetNewPuzzleView : IWireableView
	{
		event Action onCancel;
		event Action onConfirm;
		void SetButtonType(bool oneBt);
		void SetNewPic(int picId);
	}
}
