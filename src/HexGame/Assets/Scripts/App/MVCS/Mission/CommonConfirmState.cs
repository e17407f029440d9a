namespace Alsanor.Hex4
{
	// The common view's states (CommonView.STATE_*) under the names the missions and shops use.
	public static class CommonConfirmState
	{
		public const int ShowCommon = CommonView.STATE_MESSAGE;
		public const int ShowConfirm = CommonView.STATE_CHOOSE;
		public const int CLOSE_ONLY = CommonView.STATE_ITEM;

		public static class UIStateUsageType
		{
			public const int Buy = CommonView.STATE_BUY;
		}
	}
}
