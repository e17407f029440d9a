/*
 * Finds an avatar animation by id, or by avatar, its items, mini and type.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IAvatarAnimationList : IUpdateable
	{
		IAvatarAnimation GetAnimationOfType(int avatarID, List<int> avatarItems, int miniID, string type);
		IAvatarAnimation GetAnimationByID(int id);
	}
}
