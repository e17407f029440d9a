namespace Alsanor.Hex4
{
	// Where a character stands on the screen; tutorial steps name it (EnumUtils.ParseEnum).
	public enum CharacterPosition
	{
		off,
		bottom,
		middle,
		top,
	}
}
