namespace Alsanor.Hex4
{
	// The companion character's expression: its charge (idle, half, three quarters, loaded) or a boost's launch;
	// tutorial steps name it (EnumUtils.ParseEnum).
	public enum CharacterState
	{
		idle,
		idle_50,
		idle_75,
		loaded,
		boost_launch,
	}
}
