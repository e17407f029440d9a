/*
 * A single energy-pack row. UpdateEnergyPackage chooses the original or discounted package for
 * display and fills the price, amount and bonus texts. Depending on how the two packages compare,
 * it turns on either a price-discount mark or an amount-sale mark. Clicking the buy button reports
 * the row's index.
 */
using UnityEngine;
using System;

namespace Alsanor.Hex4 {
	public class AddEnergyListItemView : MonoBehaviour {
		public Action<int> onBuyEnergy;
		public UILabel amountLabel;
		public UILabel subGainedLabel;
		public UILabel priceLabel;
		//天/小时文本
		public UILabel amountLabelSub;
		public UISprite amountSprite;
		public GameObject discountNode;
		public GameObject saleMark;
		public GameObject discountMark;
		public UILabel originPrice;
		public UILabel originAmount;
		public UILabel discountLabel;
		public UILabel saleLabel;

		public int index { private get; set; }

		public void DisplaySprite(string iconsSprite) {
            if (amountSprite!=null){
            	amountSprite.spriteName = iconsSprite;
            }
		}

		public void OnBuyButtonClicked() {
			if (onBuyEnergy != null) {
				onBuyEnergy(index);
			}
		}

		private bool ShowDiscount() {
			return false;
		}

		/// <summary>
		/// discountPackage is compared in every call, whatever isDiscount is, so it must not be
		/// null.
		/// </summary>
		public void UpdateEnergyPackage(int index, EnergyPackage originPackage, EnergyPackage discountPackage, ILocalizationService localization, bool isDiscount) {
			EnergyPackage package;
			
			if (isDiscount) {
				package = discountPackage;
			} else {
				package = originPackage;
			}
			this.index = index;
			priceLabel.text = package.price.ToString();
            saleMark.SetActive(false);
			discountMark.SetActive(false);
			discountNode.SetActive(false);
			// This branch needs a price change and isDiscount set. For example, an original price
			// of 100 and a discounted price of 80 give (20 * 100) / 100, shown as "20%OFF".
			if (originPackage.price != discountPackage.price && isDiscount!=false) {
                originPrice.text = localization.GetText("addcoin_sale_extra_tip_diamond", originPackage.price);
                discountLabel.text = (originPackage.price - discountPackage.price)*100/originPackage.price+"%OFF";
				discountMark.SetActive(true);
				discountNode.SetActive(true);
			} else {
				// This is reached only when the price is unchanged or isDiscount is false. For
				// example, an original amount of 50 and a discounted amount of 60 give a sale text
				// of 20%.
				if (originPackage.amountGained != discountPackage.amountGained) {
					if(isDiscount){
	                originAmount.text = localization.GetText("addcoin_sale_extra_detail", originPackage.amountGained);
	                    saleLabel.text = localization.GetText("addcurrency_sale_extra_tip", ((discountPackage.amountGained - originPackage.amountGained) * 100 / originPackage.amountGained)  + "%");
					saleMark.SetActive(true);
					discountNode.SetActive(true);
					}
				}
			}
			
			// For infinite-time packs, subGained is divided by 60 before formatting, so a value of
			// 90 is passed as 1.5.
			if (package.infiniteTime > 0) {
				amountLabel.text = localization.GetText("ui_infinite_energy_prefix", package.amountGained);
				amountLabelSub.text = localization.GetText("shop_infinite_number");
				if (package.subGained > 0) {
					subGainedLabel.text = "[7E634C]" + localization.GetText("add_more_infinite_time", (package.subGained / 60f));
				} else {
					subGainedLabel.text = "[7E634C]" + localization.GetText("add_no_more_infinite_time");
				}
			} else {
				amountLabel.text = package.amountGained.ToString();
                amountLabelSub.text = localization.GetText("shop_number");
				if (package.subGained > 0) {
                    subGainedLabel.text = "[7E634C]"+localization.GetText("ui_anything_more", " " + package.subGained)+"[-]";
				} else {
					subGainedLabel.text = "[7E634C]"+ localization.GetText("ui_addcoin_no_more")+"[-]";
				}
			}

            // The sub label is placed 10 units right of the amount label's x plus its width.
            amountLabelSub.transform.localPosition = amountLabel.transform.localPosition + new Vector3((float)(amountLabel.width+10), 0);

			DisplaySprite(package.iconId);
			// This recomputes the discount node and overrides what the branches above set. It ends
			// up shown only when isDiscount is true and the price, amount or bonus differs, so a
			// bonus-only difference also shows it.
			discountNode.SetActive(false);
			if (isDiscount) {
				
				if (originPackage.price != discountPackage.price 
				    || originPackage.amountGained != discountPackage.amountGained
				    || originPackage.subGained != discountPackage.subGained)
				{
					discountNode.SetActive(true);
				}
			}
			
		}
	}
}
