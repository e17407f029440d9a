/*
 * Looks up avatar items by id and lists those among a player's got ids. It can also pair each item
 * of an avatar with a bool.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IAvatarItemDic : IUpdateable
	{
		ILocalizationService localizationService { get; set; }
		IAvatarItem GetAvatarItemByID(int itemID);
		List<IAvatarItem> GetAvatarGotItems(IList<int> gotItemsID);
		List<KeyValuePair<IAvatarItem, bool>> GetAvatarItemState(ICharacterInfo avatar, IList<int> gotItemsID);
	}
}
