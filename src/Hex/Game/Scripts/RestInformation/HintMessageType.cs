namespace Alsanor.Hex4
{
	// The kinds of message the game's HUD shows over the board.
	public enum HintMessageType
	{
		/// <summary>
		/// None is first, so an unset field reads as None.
		/// </summary>
		None,
		Hint,
		Cascade,
	}
}
