using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// An avatar item on the my page (the mp_item config): its animation, and the avatars it makes
	// more likely to appear (avatar_1, avatar_2: 0 for none) with the percent each gains.
	public class MP_ItemWeight : IMP_ItemWeight
	{
		public int item_id { get; private set; }
		public int animation_id { get; private set; }
		public int avatar_1 { get; private set; }
		public int avatar_weight_1 { get; private set; }
		public int avatar_2 { get; private set; }
		public int avatar_weight_2 { get; private set; }

		public void Update(JSONNode data)
		{
			item_id = data.GetInt("item_id");
			animation_id = data.GetInt("animation_id");
			avatar_1 = data.GetInt("avatar_1", 0);
			avatar_weight_1 = data.GetInt("avatar_weight_1", 0);
			avatar_2 = data.GetInt("avatar_2", 0);
			avatar_weight_2 = data.GetInt("avatar_weight_2", 0);
		}
	}
}
