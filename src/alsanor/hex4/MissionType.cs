namespace Alsanor.Hex4
{
	// A mission's type (IMissionConfig.missionType): daily missions are 1 (MissionDone), the mission for
	// finishing all of a day's missions 2 (skipped when counting them, MissionMediator, MissionStageClean).
	public enum MissionType
	{
		Normal = 0,
		Daily = 1,
		AllDoneDaily = 2,
	}
}
