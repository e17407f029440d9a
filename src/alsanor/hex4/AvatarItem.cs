using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// An item of the avatar_item config: what an avatar wears, won from the gacha. Its skill_type
	// (AvatarItemDic.SKILL_TYPE) says what skill_id is: an active skill's id, or the first of its buffs.
	public class AvatarItem : IAvatarItem
	{
		private int _avatarID;

		public int id { get; set; }
		// the localization key, the text once the dictionary has localized it
		public string item_name { get; set; }
		public string item_des_key { get; private set; }
		// the text of item_des_key, set by the views that show it
		public string item_des { get; set; }
		public string icon_name { get; set; }
		// where it is worn; set empty on the my page's entry that takes the items off
		public string attach_name { get; set; }
		// the avatar animation it plays when won, 0 for none
		public int anim { get; private set; }
		public int skill_type { get; private set; }
		public int skill_id { get; private set; }
		public int skill_id_2 { get; private set; }
		public int skill_id_3 { get; private set; }

		// the avatar it belongs to
		public int GetAvatarID()
		{
			return _avatarID;
		}

		// the buffs it gives (their score, skill and speed ups); an active skill item gives none
		public List<int> GetBuffList()
		{
			List<int> buffs = new List<int>();
			if (skill_type == (int)AvatarItemDic.SKILL_TYPE.ACTIVE)
			{
				return buffs;
			}
			int[] ids = { skill_id, skill_id_2, skill_id_3 };
			for (int i = 0; i < ids.Length; i++)
			{
				if (ids[i] > 0)
				{
					buffs.Add(ids[i]);
				}
			}
			return buffs;
		}

		public void Update(JSONNode data)
		{
			id = data.GetInt("id");
			_avatarID = data.GetInt("avatar_id");
			item_name = data.GetString("item_name");
			item_des_key = data.GetString("item_des_key", string.Empty);
			icon_name = data.GetString("icon_name");
			anim = data.GetInt("anim", 0);
			skill_type = data.GetInt("skill_type", 0);
			skill_id = data.GetInt("skill_id", 0);
			skill_id_2 = data.GetInt("skill_id_2", 0);
			skill_id_3 = data.GetInt("skill_id_3", 0);
		}
	}
}
