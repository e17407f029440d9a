namespace Alsanor.Hex4
{
	// The common view's states (CommonView.STATE_*) under the names the mail box uses.
	public static class CommonViewState
	{
		public const int ConfirmState = CommonView.STATE_ITEM;
		public const int ConfirmEnergyLimitState = CommonView.STATE_MESSAGE_ONE_BT;
		public const int ConfirmNetConnectState = CommonView.STATE_MESSAGE_ONE_BT;
		public const int FriendNoticState = CommonView.STATE_MESSAGE_ICON_ONE_BT;
	}
}
