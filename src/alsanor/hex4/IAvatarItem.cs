/*
 * The contract of an avatar item. AvatarItem fills it from the avatar_item config, and its
 * GetBuffList returns the nonzero skill ids unless the skill type is active.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IAvatarItem : IUpdateable
	{
		int id { get; set; }
		string item_name { get; set; }
		string item_des_key { get; }
		string item_des { get; set; }
		string icon_name { get; set; }
		string attach_name { get; set; }
		int anim { get; }
		int skill_type { get; }
		int skill_id { get; }
		int skill_id_2 { get; }
		int skill_id_3 { get; }
		int GetAvatarID();
		List<int> GetBuffList();
	}
}
