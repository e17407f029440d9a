using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// A recipe of the my page (the mp_recipe config): an avatar on a background wearing all its items
	// plays the recipe's animation, is more likely shown, and gives the prize (a reward id).
	public class MP_RecipeWeight : IMP_RecipeWeight
	{
		private List<int> _itemIDs = new List<int>();

		public int recipe_id { get; private set; }
		public int avatar_id { get; private set; }
		public int bg { get; private set; }
		public int aninamtion_id { get; private set; }
		public int recipe_weight { get; private set; }
		public int prize_id { get; private set; }
		public string desc { get; private set; }

		// the items it needs
		public List<int> GetItemIDs()
		{
			// This is a copy, so callers can't change the stored items.
			return new List<int>(_itemIDs);
		}

		public void Update(JSONNode data)
		{
			recipe_id = data.GetInt("recipe_id");
			avatar_id = data.GetInt("avatar_id");
			bg = data.GetInt("bg");
			aninamtion_id = data.GetInt("animation_id");
			recipe_weight = data.GetInt("recipe_weight");
			prize_id = data.GetInt("prize_id");
			// An empty string when the config has no desc.
			desc = data.GetString("desc", string.Empty);
			// Cleared first, so an update replaces the old items instead of adding to them.
			_itemIDs.Clear();
			foreach (JSONNode item in data.GetCollection("items"))
			{
				_itemIDs.Add(item.AsInt());
			}
		}
	}
}
