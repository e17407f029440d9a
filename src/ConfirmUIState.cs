namespace Alsanor.Hex4
{
	// The common view's states (CommonView.STATE_*) that a world map reward level shows.
	public enum ConfirmUIState
	{
		okOnly = CommonView.STATE_MESSAGE_ONE_BT,
	}
}
