/*
 * A banner view with a title text that raises continue.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IWonBannerView : IWireableView
	{
		event Action onContinue;
		string titleText { set; }
	}
}
