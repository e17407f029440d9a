namespace Alsanor.Hex4
{
	// The common view's states (CommonView.STATE_*) under the names the friend search uses.
	public static class CommonState
	{
		public const int MESSAGE = CommonView.STATE_MESSAGE;
		public const int ERROR_SINGLE = CommonView.STATE_MESSAGE_ONE_BT;
		public const int CONFIRM_SINGLE_ACTION = CommonView.STATE_CHOOSE_ONE_BT;
		public const int MESSAGE_ICON = CommonView.STATE_MESSAGE_ICON_ONE_BT;
	}
}
