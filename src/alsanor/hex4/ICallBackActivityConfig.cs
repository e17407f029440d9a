/*
 * A call-back activity's config: reward mail item mids one to five, a reward item id, a picture
 * url, an off time and an unlock level.
 */
namespace Alsanor.Hex4
{
	public interface ICallBackActivityConfig : IUpdateable
	{
		string rewardMailItemMid_1 { get; }
		string rewardMailItemMid_2 { get; }
		string rewardMailItemMid_3 { get; }
		string rewardMailItemMid_4 { get; }
		string rewardMailItemMid_5 { get; }
		int rewardItem_id { get; }
		string showPicUrl { get; }
		int offTime { get; }
		int unLockLevel { get; }
	}
}
