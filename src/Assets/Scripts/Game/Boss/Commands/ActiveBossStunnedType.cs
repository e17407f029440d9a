namespace Alsanor.Hex4
{
	// The action a stunned boss takes (ActivateBossStunnedAction).
	public enum ActiveBossStunnedType
	{
		FORBIDSKILL
	}
}
