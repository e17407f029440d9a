using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// An avatar of the characterinfo config. Its id is its type (a multiple of CHARACTER_NUM_LIMIT) plus its
	// number in the type; number 0 is the type's own row, which opens at unlock_level and gives auto_got_avatar_id.
	public class CharacterInfo : ICharacterInfo
	{
		private List<int> _itemIDs = new List<int>();

		public int id { get; private set; }
		// the localization key, the text once the list has localized it
		public string avatar_name { get; set; }
		public string desc_key { get; private set; }
		// the text of desc_key, set by the views that show it
		public string desc { get; set; }
		public int themeID { get; private set; }
		// the name of its theme, set by the mediators from the theme config
		public string themeName { get; set; }
		// the mini character that completes the avatar
		public int miniChar { get; private set; }
		public int default_skill { get; private set; }
		// the avatar whose picture stands for it while it has no items
		public int default_icon { get; private set; }
		public bool visible { get; private set; }
		public int sortID { get; private set; }
		public int unlock_level { get; private set; }
		public int auto_got_avatar_id { get; private set; }

		// the avatar items that belong to it
		public List<int> getItemsID()
		{
			return new List<int>(_itemIDs);
		}

		public int GetAvatarType()
		{
			return id / CharacterConstants.CHARACTER_NUM_LIMIT * CharacterConstants.CHARACTER_NUM_LIMIT;
		}

		public void Update(JSONNode data)
		{
			id = data.GetInt("id");
			avatar_name = data.GetString("avatar_name");
			desc_key = data.GetString("desc_key", string.Empty);
			themeID = data.GetInt("theme_id", 0);
			miniChar = data.GetInt("mini_char", 0);
			default_skill = data.GetInt("default_skill", 0);
			default_icon = data.GetInt("default_icon", id);
			visible = data.GetBoolean("visible", true);
			sortID = data.GetInt("sort_id", 0);
			unlock_level = data.GetInt("unlock_level", 0);
			auto_got_avatar_id = data.GetInt("auto_got_avatar_id", 0);
			_itemIDs.Clear();
			foreach (JSONNode item in data.GetCollection("items", new JSONArray()))
			{
				_itemIDs.Add(item.AsInt());
			}
		}
	}
}
