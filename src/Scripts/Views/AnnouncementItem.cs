namespace Alsanor.Hex4
{
    using System.Collections.Generic;
    using System.Text;
    using UnityEngine;

    // A block of the gacha's announcement panel: the items of the coin gacha's pool or of the ticket
    // gacha's pool (the current pool when the ticket pool is empty), each with the chance to draw it.
    public class AnnouncementItem : MonoBehaviour
    {
        public UILabel label;

        // lists the pool's items numbered on from prevNum; returns how many it listed
        public int InitItem(bool isCoinGacha, IAvatarItemDic avatarItemDic, int prevNum)
        {
            ModelInstance model = ModelInstance.Instance;
            int poolID = model.user.gachaData.currentGachaPoolID;
            List<IGachaItem> items = null;
            if (!isCoinGacha)
            {
                items = model.gachaItemDic.GetGachaItemsByPoolID(model.settings.gacha_pool_ticket);
            }
            if (items == null || items.Count == 0)
            {
                items = model.gachaItemDic.GetGachaItemsByPoolID(poolID);
            }

            int total = 0;
            for (int i = 0; i < items.Count; i++)
            {
                total += items[i].endPercent - items[i].percent;
            }

            StringBuilder text = new StringBuilder();
            for (int i = 0; i < items.Count; i++)
            {
                IGachaItem item = items[i];
                IAvatarItem avatarItem = avatarItemDic.GetAvatarItemByID(item.item_id);
                float chance = total > 0 ? (item.endPercent - item.percent) * 100f / total : 0f;
                text.Append(prevNum + i + 1).Append(". ");
                text.Append(avatarItem != null ? avatarItem.item_name : item.item_id.ToString());
                text.Append("  ").Append(chance.ToString("0.##")).Append("%\n");
            }
            if (label != null)
            {
                label.text = text.ToString();
            }
            return items.Count;
        }
    }
}
