/*
 * Grants rewards by id; AddRewardByID takes an optional confirm flag that is off by default.
 */
namespace Alsanor.Hex4
{
	public interface IRewardHelper
	{
		void AddReward(int id);
		void AddRewardByID(int rewardID, bool showConfirm = false);
	}
}
