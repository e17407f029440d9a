/*
 * Holds every mission config, two daily lists, the all-done mission's id and a settable day of
 * week. Missions can be looked up by id or type, and UpdateFromServer takes an activity.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IMissionConfigList : IUpdateable
	{
		IList<IMissionConfig> MissionConfigs { get; }
		IList<IMissionConfig> AllDailyMissionConfigs { get; }
		IList<IMissionConfig> DailyMissionConfigs { get; }
		int missionAllDoneId { get; }
		int dayOfWeek { get; set; }
		IMissionConfig GetMission(int id);
		IList<IMissionConfig> GetMissionListByType(int type);
		void UpdateFromServer(IActivity activity);
	}
}
