using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// A mission of the missions_config: its kind (missionType, a MissionType), its goal (goalType, with the
	// amount goalPara1 of goalPara2) and its reward (the reward config's packId).
	public class MissionConfig : IMissionConfig
	{
		public MissionConfig()
		{
			num_up_rate = 1;
		}

		public int id { get; private set; }
		public int missionType { get; private set; }
		public int goalType { get; private set; }
		public int goalPara1 { get; private set; }
		public int goalPara2 { get; private set; }
		public int packId { get; private set; }
		public string missionKey { get; private set; }
		// the text of missionKey, set by the view that shows it
		public string missionName { get; set; }
		// the mission that follows it, 0 for none
		public int nextMission { get; private set; }
		// a daily mission's day (0: Sunday ... 6: Saturday)
		public int dayOfWeek { get; private set; }
		// 1: it comes only with the activity that opens such missions (ActivityType.RewardNumRateUP)
		public int isServerControl { get; private set; }
		// the reward's multiplier, raised by an activity
		public float num_up_rate { get; set; }

		public void Update(JSONNode data)
		{
			id = data.GetInt("id");
			missionType = data.GetInt("mission_type");
			goalType = data.GetInt("goal_type");
			goalPara1 = data.GetInt("goal_para_1");
			goalPara2 = data.GetInt("goal_para_2", 0);
			packId = data.GetInt("pack_id");
			missionKey = data.GetString("mission_key");
			nextMission = data.GetInt("next_mission", 0);
			dayOfWeek = data.GetInt("day_of_week", -1);
			isServerControl = data.GetInt("is_server_control", 0);
		}
	}
}
