/*
 * Holds avatar item configs keyed by id and answers three lookups: by id, by a list of owned ids,
 * and per character with an owned flag for each of its items. Update rebuilds the entries from the
 * CONTENT array of a JSON config. Update needs localizationService assigned, and each call empties
 * and refills the same dictionary that avatarItems exposes.
 */
using System.Collections;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using UnityEngine;

namespace Alsanor.Hex4
{

    public class AvatarItemDic : IAvatarItemDic, IUpdateable
    {
        /// <summary>
        /// NONE is 0, and ACTIVE and NEGATIVE take 1 and 2 from the implicit numbering.
        /// </summary>
        public enum SKILL_TYPE
        {
            NONE = 0,
            ACTIVE,
            NEGATIVE,
        }


        private Dictionary<int, IAvatarItem> _avatarItems = new Dictionary<int, IAvatarItem>();

        #region IAvatarItemDic 成员

        public ILocalizationService localizationService { get; set; }

        public IDictionary<int, IAvatarItem> avatarItems
        {
            get
            {
                return _avatarItems;
            }
        }

        /// <summary>
        /// For an id that is not loaded, this logs an error and returns null, so callers must
        /// handle null.
        /// </summary>
        public IAvatarItem GetAvatarItemByID(int itemID)
        {
            if (!avatarItems.ContainsKey(itemID))
            {
                Debug.LogError("avatar items config has no item id " + itemID);
                return null;
            }
            return avatarItems[itemID];
        }

        public List<IAvatarItem> GetAvatarGotItems(IList<int> gotItemsID)
        {
            List<IAvatarItem> itemList = new List<IAvatarItem>();

            // A null gotItemsID ends the loop at once and gives an empty list, and unknown ids are
            // skipped rather than added as null.
            for (int i = 0; gotItemsID != null && i < gotItemsID.Count; i++)
            {
                if (avatarItems.ContainsKey(gotItemsID[i]))
                {
                    itemList.Add(GetAvatarItemByID(gotItemsID[i]));
                }
            }

            return itemList;
        }

        /// <summary>
        /// Returns one pair per item id the character lists, in that order, with true only when the
        /// id is in gotItemsID. A null or empty gotItemsID marks every item false. An id missing
        /// from the config gives a pair whose key is null, after the logged error.
        /// </summary>
        public List<KeyValuePair<IAvatarItem, bool>> GetAvatarItemState(ICharacterInfo avatar, IList<int> gotItemsID)
        {
            if (avatar == null)
            {
                return null;
            }
            IList<int> itemIDs = avatar.getItemsID();
            List<KeyValuePair<IAvatarItem, bool>> ret = new List<KeyValuePair<IAvatarItem, bool>>();
            for (int i = 0; i < itemIDs.Count; i++)
            {
                int id = itemIDs[i];
                IAvatarItem item = GetAvatarItemByID(id);
                KeyValuePair<IAvatarItem, bool> itemState;

                if (gotItemsID == null || gotItemsID.Count == 0)
                {
                    itemState = new KeyValuePair<IAvatarItem, bool>(item, false);
                }
                else if (gotItemsID.Contains(id))
                {
                    itemState = new KeyValuePair<IAvatarItem, bool>(item, true);
                }
                else
                {
                    itemState = new KeyValuePair<IAvatarItem, bool>(item, false);
                }
                ret.Add(itemState);
            }

            return ret;
        }

        #endregion

        #region IUpdateable 成员

        public void Update(JSONNode data)
        {
            avatarItems.Clear();

            JSONArray array = data.GetCollection(JsonConstants.CONTENT);

            foreach (JSONNode node in array)
            {
                IAvatarItem avatarItem = new AvatarItem();
                avatarItem.Update(node);
                // item_name holds the localization key read from JSON until this line replaces it
                // with the translated text.
                avatarItem.item_name = localizationService.GetText(avatarItem.item_name);
                // Indexer assignment means a later node with the same id replaces an earlier one
                // instead of throwing.
                avatarItems[avatarItem.id] = avatarItem;
            }
        }

        #endregion
    }
}
