using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class GachaItem : IGachaItem
	{
		public void Update(JSONNode data)
		{
		}
	}
}
