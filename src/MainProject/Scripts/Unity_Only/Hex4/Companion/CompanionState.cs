namespace Alsanor.Hex4
{
	public enum CompanionState
	{
		None,
		// the same state: Companion starts and resets in None, InitInput starts the charging from Idle
		Idle = None,
		Charging,
		Ready,
		Activated,
		Running
	}
}
