namespace Alsanor.Hex4
{
	public enum CompanionState
	{
		None,
		Idle,
		Charging,
		Ready,
		Activated,
		Running
	}
}
