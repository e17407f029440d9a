/*
 * Looks up event shop items by id, or an event's shop items by eventId and num.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IEventShopItemList : IUpdateable
	{
		IEventShopItem GetItemByID(int id);
		List<IEventShopItem> GetItemsByEventID(int eventId, int num);
	}
}
