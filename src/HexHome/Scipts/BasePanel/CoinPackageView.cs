/*
 * A coin-pack row that fills its amount, icon and price, and reports its index when bought.
 */
using UnityEngine;
using System;

namespace Alsanor.Hex4 {
	public class CoinPackageView : MonoBehaviour {
		public Action<int> onBuyCoin;
		public UILabel amountLabel;
		public UISprite icon;
		public UILabel priceLabel;
		private int _index;

		public void UpdateCoinPackage(int index, CoinPackage package, ILocalizationService localizationService) {
			_index = index;
			amountLabel.text = package.amountGained + string.Empty;
			icon.spriteName = package.iconId;
			priceLabel.text = package.price.ToString();
		}

		/// <summary>
		/// onBuyCoin must be assigned before the button can be clicked.
		/// </summary>
		public void OnBuyCoin() {
			onBuyCoin(_index);
		}
	}
}
