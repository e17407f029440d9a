/*
 * Fills the diamond package shop view with one cloned item per configured package, then shows the
 * localized end time of the offer. The view is cleared first, so repeated refreshes do not
 * duplicate items. Escape and the close button both dispatch the cancel event.
 */
using System.Collections.Generic;
using System;

namespace Alsanor.Hex4
{

    public class DiamondPackagesShopMediator : ManagedMediator<IDiamondPackagesShopView>
    {
        public DiamondPackagesShopMediator()
        {
        }

        [Inject]
        public IUser user { get; set; }

        [Inject]
        public IDiamondPackagesShopConfig diamondPackagesShopConfig { get; set; }

        [Inject]
        public IActivityConfig acitivtyConfigService { get; set; }

        protected override void WireUp()
        {
            view.onClickCloseCallBack += OnClickClose;
        }

        override protected void OnEsc()
        {
            base.OnEsc();
            OnClickClose();
        }

        protected override void TearDown()
        {
            view.onClickCloseCallBack -= OnClickClose;
        }
        public override void RefreshView()
        {
            IList<DiamondPackagesShopConfig.DiamondPackagedShopConfigInfo> packages = diamondPackagesShopConfig.GetAllDiamondPackages();
            view.ClearShopItem();
            for (int i = 0; i < packages.Count; ++i)
            {
                DiamondPackagesShopConfig.DiamondPackagedShopConfigInfo info = packages[i];
                DiamondPackagesShopItemView item = view.GetShopItemClone();
                item.RefreshItem(info);
                view.AddShopItem(item);
            }
            // The layout is refreshed once, after all items have been added.
            view.RefreshGridLayout();
            DateTime endTime = acitivtyConfigService.diamondPackagesShopEndTime;
            // Month, day, hour and minute are zero-padded to two digits, so hour 9 and minute 5
            // become 09:05.
            string dateStr = localizationService.GetText("code_imitedtime_text",
                endTime.Month.ToString("00"),
                endTime.Day.ToString("00"),
                endTime.Hour.ToString("00") + ":" + endTime.Minute.ToString("00"));
            view.RefreshEndTime(dateStr);
            // Scrolling is enabled only when there are more than four packages.
            view.SetScrollViewEnabled( packages.Count > 4 );
        }

        public void OnClickClose()
        {
            managedViewEvent.Dispatch("!Cancel");
        }
    }
}
