using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// A prize of a lucky bag (the luckybag config): a local mail, drawn by weight among those not yet won.
	public class LuckyBagItem : ILuckyBagItem
	{
		public int id { get; private set; }
		public int bagID { get; private set; }
		public string mailID { get; private set; }
		public int weight { get; private set; }

		public void Update(JSONNode data)
		{
			id = data.GetInt("id");
			bagID = data.GetInt("bag_id");
			mailID = data.GetString("mail_id");
			weight = data.GetInt("weight");
		}
	}
}
