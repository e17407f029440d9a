namespace Alsanor.Hex4
{
	// How the player uses a companion: by a swap, by tapping it, or by dropping its skill on the board
	// (the board then waits in the ActivatingCompanion phase for the target).
	public enum CompanionInputType
	{
		/// <summary>
		/// Swap is first, so an unset input type reads as Swap.
		/// </summary>
		Swap,
		Tap,
		Drop
	}
}
