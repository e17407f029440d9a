using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// A mini character of the minicharinfo config: won in its mini levels, it gives its avatar a skill
	// (skill_type 1: an active skill, ItemPosition.SKILL: a passive one, a buff).
	public class MiniChar : IMiniChar
	{
		public int id { get; private set; }
		// localization keys, the texts once the dictionary has localized them
		public string minichar_name { get; set; }
		public string detail { get; set; }
		public string story_key { get; private set; }
		// the text of story_key, set by the mediator that shows it
		public string story_desc { get; set; }
		public string icon { get; private set; }
		public int skill_id { get; private set; }
		public int skill_type { get; private set; }
		// its mini levels open from this level on, once its theme has unlock_stars stars
		public int unlock_level { get; private set; }
		public int unlock_stars { get; private set; }
		public List<int> mini_levels { get; private set; }

		public MiniChar()
		{
			mini_levels = new List<int>();
		}

		public void Update(JSONNode data)
		{
			id = data.GetInt("id");
			minichar_name = data.GetString("minichar_name");
			detail = data.GetString("detail");
			story_key = data.GetString("story_key", string.Empty);
			icon = data.GetString("icon");
			skill_id = data.GetInt("skill_id");
			skill_type = data.GetInt("skill_type");
			unlock_level = data.GetInt("unlock_level", 0);
			unlock_stars = data.GetInt("unlock_stars", 0);
			mini_levels.Clear();
			foreach (JSONNode level in data.GetCollection("mini_levels"))
			{
				mini_levels.Add(level.AsInt());
			}
		}
	}
}
