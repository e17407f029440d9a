using UnityEngine;
using System;

namespace Alsanor.Hex4
{
    // One boost of the boost shop: its texts, its price and its buttons (buy, ask friends for help).
    public class BoostPackageView : MonoBehaviour
    {
        public event Action<BoostType> onPurchase;
        public event Action<BoostType> onAskForHelp;

        public UIWidget background;
        public UILabel titelLabel;
        public UILabel descriptionLabel;
        public UILabel infoLabel;
        public UILabel amountLabel;
        public UILabel buyButtonLabel;
        public UILabel priceLabel;
        // the info icons, one of them shown (infoIconIndex)
        public GameObject[] infoIcons;

        public BoostShopView parent { get; set; }

        public BoostType boostType { get; set; }

        public string titel { set { titelLabel.text = value; } }

        public string description { set { descriptionLabel.text = value; } }

        public string info { set { infoLabel.text = value; } }

        public string amount { set { amountLabel.text = value; } }

        public string buyButton { set { buyButtonLabel.text = value; } }

        public string price { set { priceLabel.text = value; } }

        public int infoIconIndex
        {
            set
            {
                for (int i = 0; i < infoIcons.Length; i++)
                {
                    infoIcons[i].SetActive(i == value);
                }
            }
        }

        // the room the package takes in the shop's list
        public float height { get { return background.height; } }

        public void OnPurchase()
        {
            if (onPurchase != null)
            {
                onPurchase(boostType);
            }
        }

        public void OnAskForHelp()
        {
            if (onAskForHelp != null)
            {
                onAskForHelp(boostType);
            }
        }
    }
}
