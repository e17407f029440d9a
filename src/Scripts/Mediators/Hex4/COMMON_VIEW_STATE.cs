namespace Alsanor.Hex4
{
	// The common view's states (CommonView.STATE_*) that the world map shows.
	public enum COMMON_VIEW_STATE
	{
		QUIT = CommonView.STATE_MESSAGE,
		BACK_GOBACK = CommonView.STATE_MESSAGE_ONE_BT,
		RATE_US = CommonView.STATE_CHOOSE,
		ENTRY_UNLOCK_FEAUTURE = CommonView.STATE_UNLOCK,
	}
}
