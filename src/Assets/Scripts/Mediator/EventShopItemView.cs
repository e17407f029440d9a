using UnityEngine;

namespace Alsanor.Hex4 {
    // One of the event shop's item slots; the shop's tips are shown for it (EventShopItemTipsArg).
    public class EventShopItemView : MonoBehaviour {
    }
}
