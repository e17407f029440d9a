namespace Alsanor.Hex4
{
	// Why a level was lost.
	public enum LossReasonId
	{
		/// <summary>
		/// None is first, so an unset reason reads as None.
		/// </summary>
		None,
		OutOfMoves,
		NoMovePossible,
		ClimberReachedTop,
	}
}
