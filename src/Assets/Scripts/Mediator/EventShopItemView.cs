using UnityEngine;

namespace Alsanor.Hex4 {
    // One of the event shop's item slots; the shop's tips are shown for it (EventShopItemTipsArg).
    // It shows its item's name, price and the times it can still be bought; sold out (shopItemState 2) it
    // shows so and hides its buy button.
    public class EventShopItemView : MonoBehaviour {
        public UILabel nameLabel;
        public UILabel priceLabel;
        public UILabel leftTimesLabel;
        public GameObject buyButton;
        public GameObject soldOut;

        public IEventShopItem item { get; private set; }

        public void Refresh(IEventShopItem data) {
            item = data;
            gameObject.SetActive(data != null);
            if(data == null) {
                return;
            }
            nameLabel.text = data.name;
            priceLabel.text = data.price.ToString();
            leftTimesLabel.gameObject.SetActive(data.shopItemState == 1);
            leftTimesLabel.text = data.showLeftTimes;
            buyButton.SetActive(data.shopItemState != 2);
            soldOut.SetActive(data.shopItemState == 2);
        }
    }
}
