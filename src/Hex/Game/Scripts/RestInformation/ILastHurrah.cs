/*
 * A count of the moves placed and the phase to go to next.
 */
namespace Alsanor.Hex4
{
	public interface ILastHurrah
	{
		int movesPlaced { get; set; }
		PhaseType nextPhase { get; set; }
	}
}
