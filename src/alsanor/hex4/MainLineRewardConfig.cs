using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// A reward on the world map (the mainlinereward_config): the local mail given when the level is won,
	// and the icon shown at the level until then.
	public class MainLineRewardConfig : IMainLineRewardConfig
	{
		public int levelid { get; private set; }
		public string mid { get; private set; }
		public string icon { get; private set; }

		public void Update(JSONNode data)
		{
			levelid = data.GetInt("level_id");
			mid = data.GetString("mid");
			icon = data.GetString("icon");
		}
	}
}
