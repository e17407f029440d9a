using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// A locked level of the level_lock config and what opens it: coins or friend points.
	public class LevelUnlock : ILevelUnlock
	{
		public int levelNO { get; private set; }
		public int needCoin { get; private set; }
		public int needFriendPoint { get; private set; }

		public void Update(JSONNode data)
		{
			// The config keys differ from the property names: "level_id" fills levelNO, and so on.
			levelNO = data.GetInt("level_id");
			needCoin = data.GetInt("need_coin");
			needFriendPoint = data.GetInt("need_friend_point");
		}
	}
}
