/*
 * Looks up avatars by id or by mini character. It also lists avatar ids: all of them from the got
 * and mini ids, the ones open at a level, and their types.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface ICharacterInfoList : IUpdateable
	{
		ILocalizationService localizationService { get; set; }
		ICharacterInfo GetCharacterByID(int id);
		ICharacterInfo GetCharacterByMiniID(int miniId);
		List<int> GetAllAvatarID(List<int> gotIDs, List<int> allMini);
		List<KeyValuePair<ICharacterInfo, bool>> GetAvatarMapOfType(IList<int> gotIds, List<int> allMini, int avatarId);
		List<int> GetOpenAvatarIDByLevel(int level);
		int GetCurrentOpenAvatarIDByLevel(int level);
		List<int> GetAvatarTypes(List<int> avatarIDs);
	}
}
