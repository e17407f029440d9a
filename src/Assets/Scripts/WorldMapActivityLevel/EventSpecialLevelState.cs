namespace Alsanor.Hex4
{
	// An event special level's point on the event map.
	public enum EventSpecialLevelState
	{
		UNOPENED,
		Current,
		Passed,
	}
}
