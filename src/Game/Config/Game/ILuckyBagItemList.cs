/*
 * Gives the prizes that belong to one lucky bag id.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface ILuckyBagItemList : IUpdateable
	{
		List<ILuckyBagItem> GetLuckyBagsByID(int bagID);
	}
}
