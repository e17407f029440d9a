using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class MainLineRewardConfig : IMainLineRewardConfig
	{
		public void Update(JSONNode data)
		{
		}
	}
}
