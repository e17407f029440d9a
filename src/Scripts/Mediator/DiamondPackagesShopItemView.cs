using UnityEngine;

namespace Alsanor.Hex4
{
    // A package of the diamond packages shop: its price in diamonds, the discount, how many times it can be
    // bought, and the icons of the rewards in it.
    public class DiamondPackagesShopItemView : MonoBehaviour
    {
        public UILabel priceLabel;
        public UILabel discountLabel;
        public UILabel limitLabel;
        public UISprite[] itemIcons;

        public void RefreshItem(DiamondPackagesShopConfig.DiamondPackagedShopConfigInfo info)
        {
            priceLabel.text = info.priceDiamond.ToString();
            discountLabel.text = info.priceDiscount.ToString();
            limitLabel.text = info.limitBuyCount.ToString();
            for (int i = 0; i < itemIcons.Length; i++)
            {
                IReward reward = i < info.itemsRewardID.Count ? ModelInstance.Instance.rewardDic.GetItemByID(info.itemsRewardID[i]) : null;
                itemIcons[i].gameObject.SetActive(reward != null);
                if (reward != null)
                {
                    itemIcons[i].spriteName = reward.icon;
                }
            }
        }
    }
}
