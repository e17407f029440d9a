using strange.extensions.command.impl;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
	/// <summary>
	/// Triggered when the user gives up playing the level.
	/// </summary>
	public class HandleGiveUpSignal : Signal
	{
	}

	// The player gave up the level (no extra moves, no climber continue): the round ends as lost, as HandleLoss ends it
	// when no move is possible.
	public class HandleGiveUp : Command
	{
		[Inject]
		public HandleMatchEndSignal handleMatchEnd { get; set; }

		public override void Execute()
		{
			// Giving up is always reported as a loss.
			handleMatchEnd.Dispatch(RoundStats.Result.Lost);
		}
	}
}
