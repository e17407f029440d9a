namespace Alsanor.Hex4
{
	// Keys of the configs' JSON: "content" holds a config's entries; the rest are a login activity's.
	public static class JsonConstants
	{
		public const string CONTENT = "content";
		public const string ID = "id";
		public const string ITEM_MID_1 = "item_mid_1";
		public const string ITEM_MID_2 = "item_mid_2";
		public const string ITEM_MID_3 = "item_mid_3";
		public const string ITEM_MID_4 = "item_mid_4";
		public const string ITEM_MID_5 = "item_mid_5";
		public const string ITEM_REWARD_ID = "item_reward_id";
		public const string PIC_NAME = "pic_name";
		public const string UNLOCK_LEVEL = "unlock_level";
		public const string OFF_TIME = "off_time";
	}
}
