/*
 * The infinite hearts' config: the minutes of unlimited lives an id gives.
 */
namespace Alsanor.Hex4
{
	public interface IInfiniteItemList : IUpdateable
	{
		int GetInfiniteHeartMinutes(int id);
	}
}
