/*
 * A reward entry with id, type, icon, texts and item, whose count for a mission comes from
 * GetMissionRewardNum.
 */
namespace Alsanor.Hex4
{
	public interface IReward : IUpdateable
	{
		int id { get; set; }
		int num { get; }
		int type { get; set; }
		string icon { get; set; }
		string desc { get; set; }
		string desc_key { get; set; }
		string item { get; set; }
		int GetMissionRewardNum(IMissionConfig missionConfig);
	}
}
