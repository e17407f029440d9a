/*
 * A config that finds a long challenge's info by activity id and challenge id.
 */
namespace Alsanor.Hex4
{
	public interface ILongChallengeConfig : IUpdateable
	{
		LongChallengeConfig.LongChallengeInfo GetChallengeInfo(int activityID, int longchallengeID);
	}
}
