/*
 * Gives the avatar weights of one background, or one avatar weight by its id.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IMP_AvatarWeightDic : IUpdateable
	{
		List<IMP_AvatarWeight> GetAvatarsOfBg(int bg_id);
		IMP_AvatarWeight GetAvatarWeightByID(int id);
	}
}
