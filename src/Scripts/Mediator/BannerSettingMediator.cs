/*
 * Lets the player pick a banner from a grid and make it the current one. A click clears every
 * item's selection marker, then marks the clicked item and stores its index in the view. Confirm
 * validates that index against both the user's banner count and the grid's child count, writes the
 * chosen banner ID to the user, saves, broadcasts it through the rank banner signal and closes;
 * back or an invalid index just closes.
 */
using UnityEngine;
namespace Alsanor.Hex4
{
    public class BannerSettingMediator : ManagedMediator<IBannerSettingView>
    {
        public BannerSettingMediator()
        {
        }
        [Inject]
        public RankBannerSetSignal rankBannerSet { get; set; }

        override protected void OnEsc()
        {
            base.OnEsc();
        }

        override protected void WireUp()
        {
            view.onClickBannerItem += OnClickBannerItem;
            view.onClickBack += OnClickBack;
            view.onClickComfirm += OnClickComfirm;
        }

        override protected void TearDown()
        {

            view.onClickBannerItem -= OnClickBannerItem;
            view.onClickBack -= OnClickBack;
            view.onClickComfirm -= OnClickComfirm;
        }

        public override void RefreshView()
        {

            base.RefreshView();
            view.RefreshBannerItems();

        }

        /// <summary>
        /// The index is the item's position among the grid's BannerSettingItem components; if the
        /// clicked item is not found, every marker is cleared and the stored index is left
        /// unchanged.
        /// </summary>
        private void OnClickBannerItem(BannerSettingItem item)
        {
            int index = -1;
            BannerSettingItem[] items = view.panelGrid.gameObject.GetComponentsInChildren<BannerSettingItem>();
            for (int i = items.Length - 1; i >= 0; i--)
            {
                if (items[i].gameObject == item.gameObject)
                {
                    index = i;
                }
                items[i].selectedFlag.SetActive(false);
            }
            if (index >= 0)
            {
                view.currentSelectItemIndex = index;
                item.selectedFlag.SetActive(true);
            }
        }

        private void OnClickComfirm()
        {
            // An index outside the user's banner list closes without changes, e.g. with 3 banners
            // an index of 3 fails the upper check.
            if (view.currentSelectItemIndex < 0 || view.currentSelectItemIndex > ModelInstance.Instance.user.totalBanners.Count - 1)
            {
                managedViewEvent.Dispatch("!Cancel");
                return;
            }
            if (view.currentSelectItemIndex > view.panelGrid.transform.childCount - 1)
            {
                Debug.LogError("out of grid child range currentSelectItemIndex=" + view.currentSelectItemIndex);
                return;
            }
            // The banner ID is read from the grid child at the stored index, then saved before the
            // signal is dispatched.
            ModelInstance.Instance.user.currentBanner = view.panelGrid.transform.GetChild(view.currentSelectItemIndex).GetComponent<BannerSettingItem>().bannerID;
            ModelInstance.Instance.saveUser.Dispatch(true);
            rankBannerSet.Dispatch(ModelInstance.Instance.user.currentBanner);
            managedViewEvent.Dispatch("!Cancel");
        }

        private void OnClickBack()
        {
            managedViewEvent.Dispatch("!Cancel");
        }

    }
}
