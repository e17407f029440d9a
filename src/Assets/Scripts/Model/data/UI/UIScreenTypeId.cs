namespace Alsanor.Hex4
{
	// Which UI system a root view of the screens belongs to (UIFlow.GetRootView).
	public enum UIScreenTypeId
	{
		None,
		NGUI,
	}
}
