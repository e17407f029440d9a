/*
 * Int constants let screens compare IReward.type without casting. Several names share one value
 * (COIN, Reward_Type_Coin and Coin are equal), so they cannot serve as separate cases of one
 * switch.
 */
namespace Alsanor.Hex4
{
	// A reward's type (IReward.type), under the names the screens use; the numbers are Reward.REWARD_TYPE's.
	public static class RewardType
	{
		public const int DIAMOND = (int)Reward.REWARD_TYPE.DIAMOND;
		public const int HEART = (int)Reward.REWARD_TYPE.HEART;
		public const int COIN = (int)Reward.REWARD_TYPE.COIN;
		public const int GACHA_TICKET = (int)Reward.REWARD_TYPE.GACHA_TICKET;
		// the event shops' currencies
		public const int GACHA_SKINCURRENCY = (int)Reward.REWARD_TYPE.CHRISMAS_EVENT_COIN;
		/// <summary>
		/// The event currency names map to the event reward types shown here, not to other gacha
		/// types.
		/// </summary>
		public const int GACHA_LEVELCURRENCY = (int)Reward.REWARD_TYPE.CHRISMAS_EVENT_COIN_2017;
		public const int GACHA_AVATARCURRENCY = (int)Reward.REWARD_TYPE.CAT_AVATAR;

		/// <summary>
		/// The same values again under another set of names; only the friend point, gift, heart
		/// limit and gacha item names add types.
		/// </summary>
		public const int Reward_Type_Diamond = (int)Reward.REWARD_TYPE.DIAMOND;
		public const int Reward_Type_Energy = (int)Reward.REWARD_TYPE.HEART;
		public const int Reward_Type_Coin = (int)Reward.REWARD_TYPE.COIN;
		public const int Reward_Type_Common_Ticket = (int)Reward.REWARD_TYPE.GACHA_TICKET;
		public const int Reward_Type_FriendPoint = (int)Reward.REWARD_TYPE.MAIL_FRIEND_POINT;
		/// <summary>
		/// Reward_Type_FriendPoint and Reward_Send_Gift are two different reward types.
		/// </summary>
		public const int Reward_Send_Gift = (int)Reward.REWARD_TYPE.MAIl_FB_FRIEND_POINT;
		public const int Reward_Type_Add_Heart_Limit = (int)Reward.REWARD_TYPE.ADD_HEART_LIMIT;
		public const int Reward_Type_Gacha_Item = (int)Reward.REWARD_TYPE.AVATAR_ITEM;

		/// <summary>
		/// A third set of aliases: Coin, Energy and addHeartLimit equal COIN, HEART and
		/// ADD_HEART_LIMIT above.
		/// </summary>
		public const int Coin = (int)Reward.REWARD_TYPE.COIN;
		public const int Energy = (int)Reward.REWARD_TYPE.HEART;
		public const int addHeartLimit = (int)Reward.REWARD_TYPE.ADD_HEART_LIMIT;
	}
}
