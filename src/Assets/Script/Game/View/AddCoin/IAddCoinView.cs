/*
 * Coin shop screen: UpdateCoinPackages gets normal and discount packages plus a localization
 * service, and onBuyCoin raises an int.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IAddCoinView : IWireableView
	{
		string addMore { set; }
		string addNoMore { set; }
		event System.Action onClose;
		event System.Action<int> onBuyCoin;
		void UpdateCoinPackages(IList<CoinPackage> packages, IList<CoinPackage> discountPackages, ILocalizationService localization, bool isDiscount);
	}
}
