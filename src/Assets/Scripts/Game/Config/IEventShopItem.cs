/*
 * An event shop good as EventShopItem holds it: the config's values are read-only, while name,
 * shopItemState, times and showLeftTimes are set later for display.
 */
namespace Alsanor.Hex4
{
	public interface IEventShopItem : IUpdateable
	{
		int id { get; }
		int eventID { get; }
		int num { get; }
		int position { get; }
		int price { get; }
		string currencyIcon { get; }
		int rewardType { get; }
		int rewardID { get; }
		int buyTimes { get; }
		string nameKey { get; }
		string name { get; set; }
		string descKkey { get; }
		int shopItemState { get; set; }
		int times { get; set; }
		string showLeftTimes { get; set; }
	}
}
