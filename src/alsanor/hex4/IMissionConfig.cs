/*
 * A mission's config: its kind, its goal with two parameters, a reward pack, text key and name,
 * the next mission, a day of week, a server flag and a settable num_up_rate.
 */
namespace Alsanor.Hex4
{
	public interface IMissionConfig : IUpdateable
	{
		int id { get; }
		int missionType { get; }
		int goalType { get; }
		int goalPara1 { get; }
		int goalPara2 { get; }
		int packId { get; }
		string missionKey { get; }
		string missionName { get; set; }
		int nextMission { get; }
		int dayOfWeek { get; }
		int isServerControl { get; }
		float num_up_rate { get; set; }
	}
}
