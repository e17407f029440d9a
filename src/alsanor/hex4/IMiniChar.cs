/*
 * A mini character's config, holding its name, detail and story texts, its icon and skill, what
 * unlocks it by level and stars, and its mini levels.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IMiniChar : IUpdateable
	{
		int id { get; }
		string minichar_name { get; set; }
		string detail { get; set; }
		string story_key { get; }
		string story_desc { get; set; }
		string icon { get; }
		int skill_id { get; }
		int skill_type { get; }
		int unlock_level { get; }
		int unlock_stars { get; }
		List<int> mini_levels { get; }
	}
}
