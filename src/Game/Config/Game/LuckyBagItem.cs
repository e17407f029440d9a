using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class LuckyBagItem : ILuckyBagItem
	{
		public void Update(JSONNode data)
		{
		}
	}
}
