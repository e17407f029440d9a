using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// A good of an event's shop (the event_shop config), paid with the event's currency. rewardType is a
	// RewardHelper.RewardType and says what rewardID is (a reward, a mini character, a lucky bag...).
	public class EventShopItem : IEventShopItem
	{
		public int id { get; private set; }
		public int eventID { get; private set; }
		// the shop's number in its event (ActivityConfig.eventShopEventnum)
		public int num { get; private set; }
		// its place in the shop, from 1
		public int position { get; private set; }
		public int price { get; private set; }
		public string currencyIcon { get; private set; }
		public int rewardType { get; private set; }
		public int rewardID { get; private set; }
		// how many times it can be bought, -1 for no limit
		public int buyTimes { get; private set; }
		public string nameKey { get; private set; }
		// the text of nameKey, set by the shop's mediator
		public string name { get; set; }
		// the key of the text shown when it is bought
		public string descKkey { get; private set; }
		// set by the shop's mediator: 0 no limit, 1 can be bought, 2 sold out; the times bought, and the text
		// of the times left
		public int shopItemState { get; set; }
		public int times { get; set; }
		public string showLeftTimes { get; set; }

		public void Update(JSONNode data)
		{
			id = data.GetInt("id");
			eventID = data.GetInt("event_id");
			num = data.GetInt("num", 0);
			position = data.GetInt("position");
			price = data.GetInt("price");
			currencyIcon = data.GetString("currency_icon");
			rewardType = data.GetInt("reward_type");
			rewardID = data.GetInt("reward_id");
			buyTimes = data.GetInt("buy_times");
			nameKey = data.GetString("name_key");
			descKkey = data.GetString("desc_key");
		}
	}
}
