/*
 * One row of the coin shop. UpdateCoinPackage fills the labels from either the regular or the
 * discounted package. It shows a percent-off mark when the prices differ, or a bonus mark when the
 * amounts differ. It also writes the extra-coins line from addMore or addNoMore, which must be set
 * beforehand. Clicking buy passes the row's index to onBuyCoin.
 */
using UnityEngine;
using System;

namespace Alsanor.Hex4
{
    public class AddCoinListItemView : MonoBehaviour
    {
        public Action<int> onBuyCoin;

        public UILabel amountLabel;
        public UILabel priceLabel;
        public UILabel moreLabel;

        public UISprite amountSprite;
        public GameObject amountLabelSub;

        //discount
        public GameObject discountNode;

        public GameObject saleMark;
        public GameObject discountMark;

        public UILabel originPrice;
        public UILabel originAmount;

        public UILabel discountLabel;
        public UILabel saleLabel;

        public int index
        {
            private get;
            set;
        }

        [HideInInspector]
        public string addMore;
        [HideInInspector]
        public string addNoMore;

        public void OnBuyButtonClicked()
        {
            if (onBuyCoin != null)
            {
                onBuyCoin(index);
            }
        }

        public void DisplaySprite(string iconsSprite)
        {
            this.amountSprite.spriteName = iconsSprite;
        }

        public void UpdateCoinPackage(int index, CoinPackage originPackage, CoinPackage discountPackage, ILocalizationService localization, bool isDiscount)
        {
            CoinPackage packageUse;
            if (isDiscount)
            {
                packageUse = discountPackage;
            }
            else
            {
                packageUse = originPackage;
            }

            this.index = index;
            // "#,###" groups thousands; e.g. 1200 + 300 shows "1,500", and a total of 0 shows an
            // empty string.
            this.amountLabel.text = (packageUse.amountGained + packageUse.subGained).ToString("#,###");
            this.priceLabel.text = packageUse.price.ToString();

            // All three marks are hidden first, so a row reused without a discount shows none of
            // them.
            saleMark.SetActive(false);
            discountMark.SetActive(false);
            discountNode.SetActive(false);

            if (originPackage.price != discountPackage.price && isDiscount != false)
            {
                originPrice.text = localization.GetText("addcoin_sale_extra_tip_diamond", originPackage.price);

                // Integer division: a price of 100 dropping to 80 gives 20 * 100 / 100 = "20%OFF".
                discountLabel.text = (((originPackage.price - discountPackage.price) * 100 / originPackage.price) + "%OFF");
                discountMark.SetActive(true);
                discountNode.SetActive(true);
            }
            else if (originPackage.amountGained != discountPackage.amountGained)
            {
                if (isDiscount)
                {
                    originAmount.text = localization.GetText("addcoin_sale_extra_detail", originPackage.amountGained);
                    // The bonus is the extra amount relative to the regular amount, rounded down;
                    // e.g. 1000 rising to 1250 gives 25%.
                    saleLabel.text = localization.GetText("addcurrency_sale_extra_tip", ((discountPackage.amountGained - originPackage.amountGained) * 100 / originPackage.amountGained) + "%");
                    saleMark.SetActive(true);
                    discountNode.SetActive(true);
                }
            }

            if (packageUse.subGained > 0)
            {
                // An NGUI color tag wraps the text; addMore is a format string whose {0} receives
                // the extra amount.
                moreLabel.text = "[7E634C]" + string.Format(addMore, packageUse.subGained.ToString("#,###")) + "[-]";

            }
            else
            {
                moreLabel.text = "[7E634C]" + addNoMore + "[-]";
            }

            // Places the extra-amount node at the amount label's position plus its width plus 10,
            // so it sits after the number.
            amountLabelSub.transform.localPosition = amountLabel.transform.localPosition + new Vector3(amountLabel.width + 10, 0);

            DisplaySprite(packageUse.iconId);
        }
    }
}
