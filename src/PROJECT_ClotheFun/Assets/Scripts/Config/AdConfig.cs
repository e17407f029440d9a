using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class AdConfig : IAdConfig
	{
		public void Update(JSONNode data)
		{
		}
	}
}
