namespace Alsanor.Hex4
{
    using UnityEngine;

    // A special ticket in the gacha's ticket list: tapping it starts a gacha with it.
    public class GachaTicket : MonoBehaviour
    {
        public UISprite iconSprite;
        public UILabel nameLabel;
        public UILabel numLabel;

        public int id { get; set; }

        public string ticketIcon { set { iconSprite.spriteName = value; } }

        public string ticketName { set { nameLabel.text = value; } }

        public string ticketNum { set { numLabel.text = value; } }

        public void OnClick()
        {
            GetComponentInParent<GachaView>().OnStartSpecialTicket(this);
        }
    }
}
