using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class TresureSpawn : ITresureSpawn
	{
		public void Update(JSONNode data)
		{
		}
	}
}
