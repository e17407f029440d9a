using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	// The round is over (won, lost or quit): its result goes into the round's stats and the end of the round is tracked.
	public class HandleMatchEnd : Command
	{
		[Inject]
		public RoundStats.Result result { get; set; }

		[Inject]
		public IRoundStats roundStats { get; set; }

		[Inject]
		public TrackSignal track { get; set; }

		public override void Execute()
		{
			roundStats.result = result;
			track.Dispatch(TrackingCallId.EndOfRound);
		}
	}
}
