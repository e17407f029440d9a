using shaco.Base;

namespace Alsanor.Hex4 {
    // Show the tips of an event shop item: the slot they are for.
    public class EventShopItemTipsArg : BaseEventArg {
        public EventShopItemView itemView;
    }
}
