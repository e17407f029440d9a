using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class EventShopItem : IEventShopItem
	{
		public void Update(JSONNode data)
		{
		}
	}
}
