namespace Alsanor.Hex4
{
	// What an event shop item gives (IEventShopItem.rewardType); the numbers are RewardHelper.RewardType's.
	public enum EventShopRewardType
	{
		Gift = RewardHelper.RewardType.Head,
		DoubleRewardItem = RewardHelper.RewardType.SubReward,
		MiniTicket = RewardHelper.RewardType.Mini,
		Banner = RewardHelper.RewardType.Banner,
	}
}
