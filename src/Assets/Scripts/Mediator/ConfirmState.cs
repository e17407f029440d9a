namespace Alsanor.Hex4
{
	// The common view's states (CommonView.STATE_*) under the names the event shop and high scores use.
	public static class ConfirmState
	{
		public const int Single = CommonView.STATE_MESSAGE_ONE_BT;
		public const int FacebookUnavaliable = CommonView.STATE_MESSAGE;
	}
}
