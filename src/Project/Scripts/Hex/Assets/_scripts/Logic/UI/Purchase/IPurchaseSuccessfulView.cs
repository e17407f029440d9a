/*
 * Purchase-success view that raises close and takes title and info texts.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IPurchaseSuccessfulView : IWireableView
	{
		event Action onClose;
		string titleText { set; }
		string infoText { set; }
	}
}
