/*
 * Finds a reward by id; it is filled through IUpdateable, as its entries are.
 */
namespace Alsanor.Hex4
{
	public interface IRewardDic : IUpdateable
	{
		IReward GetItemByID(int id);
	}
}
