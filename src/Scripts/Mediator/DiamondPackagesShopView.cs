/*
 * The view holds no package data. Filling goes: clear the grid, clone an item per package, fill
 * it, name it through AddShopItem, then reposition the grid once all items are in.
 */
using System;
using UnityEngine;

namespace Alsanor.Hex4
{
    // The diamond packages shop (DiamondPackagesShopMediator): a package item for each bag of diamondbag_config
    // in the grid, the time the shop's activity ends, and the close button.
    public class DiamondPackagesShopView : WireableView, IDiamondPackagesShopView
    {
        public GameObject shopItemPrefab;
        public UIGrid grid;
        public UIScrollView scrollView;
        public UILabel endTimeLabel;

        public event Action onClickCloseCallBack;

        public void ClearShopItem()
        {
            NGUITools.DestroyChildren(grid.transform);
        }

        public DiamondPackagesShopItemView GetShopItemClone()
        {
            GameObject item = NGUITools.AddChild(grid.gameObject, shopItemPrefab);
            // The clone is activated whatever the prefab's active state.
            item.SetActive(true);
            return item.GetComponent<DiamondPackagesShopItemView>();
        }

        public void AddShopItem(DiamondPackagesShopItemView item)
        {
            // Names the item by position: childCount - 1 is the newest child, so call this right
            // after its GetShopItemClone; the first item is named "0".
            item.name = (grid.transform.childCount - 1).ToString();
        }

        public void RefreshGridLayout()
        {
            grid.Reposition();
        }

        public void RefreshEndTime(string endTime)
        {
            endTimeLabel.text = endTime;
        }

        public void SetScrollViewEnabled(bool enabled)
        {
            scrollView.enabled = enabled;
        }

        public void OnClickClose()
        {
            // A refused LockUI drops the click; otherwise the close event fires after
            // DelayInvoke's default delay.
            if (!LockUI())
            {
                return;
            }
            StartCoroutine(DelayInvoke(onClickCloseCallBack));
        }
    }
}
