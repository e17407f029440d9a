namespace Alsanor.Hex4
{
	// A mission's state, kept in the thousands of its MissionData value: 2 once its award is taken (MissionView).
	public enum MissionState
	{
		GOT = 2,
	}
}
