/*
 * What the shop mediator drives: clearing and filling the package grid, laying it out, the end
 * time text, scrolling on or off, and closing.
 */
using System;

namespace Alsanor.Hex4
{
    public interface IDiamondPackagesShopView : IWireableView
    {
        event Action onClickCloseCallBack;
        void ClearShopItem();
        // a new package item to fill and add
        DiamondPackagesShopItemView GetShopItemClone();
        void AddShopItem(DiamondPackagesShopItemView item);
        void RefreshGridLayout();
        void RefreshEndTime(string endTime);
        void SetScrollViewEnabled(bool enabled);
    }
}
