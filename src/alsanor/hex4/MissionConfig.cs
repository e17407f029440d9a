using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class MissionConfig : IMissionConfig
	{
		public void Update(JSONNode data)
		{
		}
	}
}
