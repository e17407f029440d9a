using System;
using UnityEngine;

namespace Alsanor.Hex4
{
	// The offer to buy a boost the player has none of (BoostPurchaseMediator), over the game: the boost's name,
	// picture and texts, the prices of one and of three; buy, add currency, or close and go back to the game.
	public class BoostPurchaseView : WireableView, IBoostPurchaseView
	{
		public event Action onClose;
		public event Action<int> onPurchase;
		public event Action onAddCurrency;

		public Transform content;
		public UILabel captionLabel;
		public UILabel titleLabel;
		public GameObject[] infoIcons;
		public UISprite icon;
		public UILabel descrLabel;
		public UILabel nameLabel;
		public UILabel price1Label;
		public UILabel price3Label;
		public UILabel discountLabel;

		public string captionText { set { captionLabel.text = value; } }

		public string titleText { set { titleLabel.text = value; } }

		public int infoIconIndex
		{
			set
			{
				for (int i = 0; i < infoIcons.Length; i++)
				{
					NGUITools.SetActive(infoIcons[i], i == value);
				}
			}
		}

		public string iconName { set { icon.spriteName = value; } }

		public string itemDescr { set { descrLabel.text = value; } }

		public string itemName { set { nameLabel.text = value; } }

		public string price1 { set { price1Label.text = value; } }

		public string price3 { set { price3Label.text = value; } }

		public bool showDiscount { set { NGUITools.SetActive(discountLabel.gameObject, value); } }

		public string discountRate { set { discountLabel.text = value; } }

		public void SetPos(int x, int y)
		{
			content.position = new Vector3(x, y, 0);
		}

		public void OnClose()
		{
			onClose();
		}

		public void OnPurchase1()
		{
			onPurchase(1);
		}

		public void OnPurchase3()
		{
			onPurchase(3);
		}

		public void OnAddCurrency()
		{
			onAddCurrency();
		}
	}
}
