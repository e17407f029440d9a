using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class InfiniteItem : IInfiniteItem
	{
		public void Update(JSONNode data)
		{
		}
	}
}
