namespace Alsanor.Hex4
{
	// What the player did last in a round: a swap (a move), a boost or the companion.
	public enum LastActionType
	{
		/// <summary>
		/// Swap is first, so it is the value before any action.
		/// </summary>
		Swap,
		UseBoost,
		UseCompanion
	}
}
