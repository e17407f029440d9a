using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// An infinite heart of the infinite_config: the minutes of unlimited lives it gives.
	public class InfiniteItem : IInfiniteItem
	{
		public int id { get; private set; }
		public int time { get; private set; }

		public void Update(JSONNode data)
		{
			// Reads "id" and "time"; time is the minutes of unlimited lives.
			id = data.GetInt("id");
			time = data.GetInt("time");
		}
	}
}
