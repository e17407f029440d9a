using System;

namespace Alsanor.Hex4
{
	public interface IBoostPurchaseView : IWireableView
	{
		event Action onClose;
		// how many of the boost are bought (1 or 3: price1, price3)
		event Action<int> onPurchase;
		event Action onAddCurrency;
		string captionText { set; }
		string titleText { set; }
		int infoIconIndex { set; }
		string iconName { set; }
		string itemDescr { set; }
		string itemName { set; }
		string price1 { set; }
		string price3 { set; }
		bool showDiscount { set; }
		string discountRate { set; }
		// places the view at the boost button it was opened from
		void SetPos(int x, int y);
	}
}
