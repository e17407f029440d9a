using System;
using shaco.Base;

namespace Alsanor.Hex4 {
    public interface IEventShopView : IWireableView {
        event Action onCancel;
        // the id of the item bought (IEventShopItem.id)
        event Action<int> onSelect;
        event Action<EventShopItemView> onClickTis;
        string currencyNum { set; }
        string currencyIcon { set; }
        string tips { set; }
        // the shop's items by slot (IEventShopItem.position - 1), null where a slot is empty
        void RefreshItems(IEventShopItem[] items);
        // sends the event to its listeners (shaco's event manager)
        void InvokeEvent(BaseEventArg arg);
    }
}
