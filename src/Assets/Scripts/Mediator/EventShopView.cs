using System;
using UnityEngine;
using shaco.Base;

namespace Alsanor.Hex4 {
    // The event shop (EventShopMediator): the event's goods of event_shop in their slots, bought with the event's
    // currency by a slot's buy button; the currency the player holds, its icon and the shop's tips.
    public class EventShopView : WireableView, IEventShopView {
        public event Action onCancel;
        public event Action<int> onSelect;
        public event Action<EventShopItemView> onClickTis;

        public UILabel currencyLabel;
        public UISprite currencySprite;
        public UILabel tipsLabel;
        // the slots by position - 1
        public EventShopItemView[] itemViews;

        public string currencyNum {
            set { currencyLabel.text = value; }
        }

        public string currencyIcon {
            set { currencySprite.spriteName = value; }
        }

        public string tips {
            set { tipsLabel.text = value; }
        }

        public void RefreshItems(IEventShopItem[] items) {
            for(int i = 0; i < itemViews.Length; i++) {
                itemViews[i].Refresh(items[i]);
            }
        }

        public void InvokeEvent(BaseEventArg arg) {
            EventManagerExtensionsClass.InvokeEvent(this, arg);
        }

        public void OnCancel() {
            onCancel();
        }

        // a slot's buy button: the item's id (the shop's list and RewardHelper.AddReward look it up by it)
        public void OnSelect(EventShopItemView itemView) {
            onSelect(itemView.item.id);
        }

        // a slot's icon: its tips
        public void OnClickTips(EventShopItemView itemView) {
            onClickTis(itemView);
        }
    }
}
