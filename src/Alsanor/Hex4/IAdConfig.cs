/*
 * One ad's settings: its rewardID, mid, times and interval.
 */
namespace Alsanor.Hex4
{
	public interface IAdConfig : IUpdateable
	{
		int rewardID { get; }
		string mid { get; }
		int times { get; }
		int interval { get; }
	}
}
