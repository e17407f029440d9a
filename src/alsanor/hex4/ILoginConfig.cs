/*
 * A login activity entry: its id and the id of its reward.
 */
namespace Alsanor.Hex4
{
	public interface ILoginConfig : IUpdateable
	{
		int id { get; }
		int rewardID { get; }
	}
}
