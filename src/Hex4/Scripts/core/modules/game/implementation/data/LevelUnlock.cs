using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class LevelUnlock : ILevelUnlock
	{
		public void Update(JSONNode data)
		{
		}
	}
}
