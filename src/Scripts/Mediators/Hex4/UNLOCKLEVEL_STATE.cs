namespace Alsanor.Hex4
{
	// UIState.UnlockLevel's states as the world map names them: LEVELING while going on to the next level.
	public enum UNLOCKLEVEL_STATE
	{
		/// <summary>
		/// Numbering starts at 1, so a default UNLOCKLEVEL_STATE (0) is no named state.
		/// </summary>
		LEVELING = 1,
	}
}
