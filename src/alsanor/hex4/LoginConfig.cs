using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// A day of the login activity (the login_activity_config) and its reward.
	public class LoginConfig : ILoginConfig
	{
		public int id { get; private set; }
		public int rewardID { get; private set; }

		public void Update(JSONNode data)
		{
			id = data.GetInt("id");
			rewardID = data.GetInt("reward_id");
		}
	}
}
