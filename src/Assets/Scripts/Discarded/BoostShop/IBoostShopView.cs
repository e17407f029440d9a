/*
 * A boost shop window that reports a purchase, an ask for help and closing, and takes a title.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IBoostShopView : IWireableView
	{
		event Action<BoostType> onPurchase;
		event Action<BoostType> onAskForHelp;
		event Action onClose;
		string title { set; }
	}
}
