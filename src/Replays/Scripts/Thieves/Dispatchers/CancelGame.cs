/*
 * Quits the current match. It costs a life, stamped with the current epoch time, only when the
 * energy system is off and at least one move was made.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class CancelGame : Command
	{
		[Inject]
		public SubtractLifeSignal substractLife { get; set; }

		[Inject]
		public HandleMatchEndSignal handleMatchEnd { get; set; }

		[Inject]
		public IRoundStats roundStats { get; set; }

		[Inject]
		public ISettings settings { get; set; }

		public override void Execute()
		{
			if (!settings.useEnergySystem && roundStats.moves > 0)
			{
				substractLife.Dispatch(Alsanor.ThreadSafe.Time.EpochTime());
			}
			handleMatchEnd.Dispatch(RoundStats.Result.Quit);
		}
	}
}
