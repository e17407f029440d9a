/*
 * RefreshItem stores the package, and it must run before OnBuy, which reads it. OnBuy either
 * completes the purchase or fills the shared commonConfirmContext and asks for the common view.
 * The bought count is recomputed from the user's id list each time and is never kept in a field.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
    // A package of the diamond packages shop: its price in diamonds, the discount, how many more times it can be
    // bought (the user's diamondPackagesBuyIDs hold a package's id each time it is bought), and the icons of the
    // rewards in it. Its button buys it: the price taken from the user's diamonds, the rewards given.
    public class DiamondPackagesShopItemView : MonoBehaviour
    {
        public UILabel priceLabel;
        public UILabel discountLabel;
        public UILabel limitLabel;
        public UISprite[] itemIcons;

        private DiamondPackagesShopConfig.DiamondPackagedShopConfigInfo _info;

        public void RefreshItem(DiamondPackagesShopConfig.DiamondPackagedShopConfigInfo info)
        {
            _info = info;
            priceLabel.text = info.priceDiamond.ToString();
            discountLabel.text = info.priceDiscount.ToString();
            // Remaining buys are the limit minus the times the id appears: a limit of 3 with the
            // id listed twice shows 1.
            limitLabel.text = (info.limitBuyCount - BoughtCount()).ToString();
            for (int i = 0; i < itemIcons.Length; i++)
            {
                // An icon is hidden when there is no reward id for it or the reward table lacks
                // the id: 4 icons and 2 ids hide the last two.
                IReward reward = i < info.itemsRewardID.Count ? ModelInstance.Instance.rewardDic.GetItemByID(info.itemsRewardID[i]) : null;
                itemIcons[i].gameObject.SetActive(reward != null);
                if (reward != null)
                {
                    itemIcons[i].spriteName = reward.icon;
                }
            }
        }

        public void OnBuy()
        {
            ModelInstance model = ModelInstance.Instance;
            IUser user = model.user;
            ICommonConfirm commonConfirm = model.commonConfirmContext;
            // Reset runs before filling, so the dialog is built from a fresh state.
            commonConfirm.Reset();
            // Sold out is checked before the price, and only a successful buy returns before the
            // common view is shown.
            if (BoughtCount() >= _info.limitBuyCount)
            {
                commonConfirm.descLabel = model.localizationService.GetText("diamond_package_sold_out");
                commonConfirm.btnLabel = model.localizationService.GetText("code_ok");
                commonConfirm.state = ConfirmState.Single;
            }
            else if (user.currency < _info.priceDiamond)
            {
                commonConfirm.descLabel = model.localizationService.GetText("code_noenough_dia");
                commonConfirm.icon = "hud_d_icon";
                commonConfirm.num = 0;
                commonConfirm.state = 2;
                // The callback dispatches the add-currency view event.
                commonConfirm.callback = () => model.managedViewEvent.Dispatch("!AddCurrency");
            }
            else
            {
                // Diamonds are taken through HandleCurrency with the negated price, and the result
                // is synced under a label holding the bag id.
                model.pitayaService.syncEcnomicLaw(user.HandleCurrency(-_info.priceDiamond), "DiamondPackage:" + _info.bagID);
                foreach (int rewardID in _info.itemsRewardID)
                {
                    // Reward ids the table does not know are skipped, as in RefreshItem.
                    if (model.rewardDic.GetItemByID(rewardID) != null)
                    {
                        model.rewardHelper.AddRewardByID(rewardID);
                    }
                }
                // Recording the bag id is what counts this buy toward the limit.
                user.diamondPackagesBuyIDs.Add(_info.bagID);
                model.saveUser.Dispatch(false);
                // Redraws the remaining count from the updated list.
                RefreshItem(_info);
                return;
            }
            model.managedViewEvent.Dispatch("!ShowCommonView");
        }

        private int BoughtCount()
        {
            // Counts every entry equal to this bag id.
            return ModelInstance.Instance.user.diamondPackagesBuyIDs.FindAll(id => id == _info.bagID).Count;
        }
    }
}
