namespace Alsanor.Hex4
{
	// The common view's states (CommonView.STATE_*) under the names the ranking uses.
	public static class CommonPopWindowState
	{
		public const int PopTextButton = CommonView.STATE_MESSAGE;
		public const int PopImageButton = CommonView.STATE_CHOOSE;
		public const int PopImage = CommonView.STATE_FAILED;
	}
}
