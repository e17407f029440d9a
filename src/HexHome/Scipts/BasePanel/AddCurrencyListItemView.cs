/*
 * A single currency-pack row in the shop list. It shows either the first-purchase label or the
 * sale sprite, never both. When its buy button is clicked, it reports the index its owner gave it.
 */
using System;
using UnityEngine;

namespace Alsanor.Hex4 {
	public class AddCurrencyListItemView: MonoBehaviour {
		public Action<int> onItemSelected;
		public UILabel amountLabel;
		public UILabel priceLabel;
		public UILabel amountLabelSub;
		public UILabel bonusLabel;
		public UISprite amountSprite;
		public UISprite saleSprite;
		public UISprite backSprite;
		public UILabel firstLabel;
		public UILabel discountLabel;		
		public GameObject saleNode;

		/// <summary>
		/// The owner sets this when it builds the row, and it can only be read here. onItemSelected
		/// passes it back to the owner.
		/// </summary>
		public int index { private get; set; }

		public void DisplaySprite(string iconsSprite,bool isFirst) {			
        	amountSprite.spriteName = iconsSprite;
            firstLabel.gameObject.SetActive(isFirst);
            saleSprite.gameObject.SetActive(!isFirst);
		}

		public void OnBuyButtonClicked() {
			if (onItemSelected != null) {
				onItemSelected(index);
			}
		}
	}
}
