/*
 * The contract of an avatar, which CharacterInfo reads from the characterinfo config.
 * GetAvatarType rounds the id down to a multiple of 1000, so an id of 2013 gives 2000.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface ICharacterInfo : IUpdateable
	{
		int id { get; }
		string avatar_name { get; set; }
		string desc_key { get; }
		string desc { get; set; }
		int themeID { get; }
		string themeName { get; set; }
		int miniChar { get; }
		int default_skill { get; }
		int default_icon { get; }
		bool visible { get; }
		int sortID { get; }
		int unlock_level { get; }
		int auto_got_avatar_id { get; }
		List<int> getItemsID();
		int GetAvatarType();
	}
}
