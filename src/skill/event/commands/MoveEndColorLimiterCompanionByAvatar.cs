
/*
 * Once the companion's moves reach zero, lifts the round's exclusion of currentColor and resets it
 * to None, so later move ends change nothing.
 */
namespace Alsanor.Hex4
{
	class MoveEndColorLimiterCompanionByAvatar : MoveEndCompanion
	{
		[Inject]
		public IRound round { get; set; }

		public MoveEndColorLimiterCompanionByAvatar()
		{
		}

		public override void Execute()
		{
			base.Execute();

			if(companion.remainingMoves == 0 &&
			    companion.currentColor != ColorId.None)
			{
				round.RemoveExcludeColor(companion.currentColor);
				companion.currentColor = ColorId.None;
			}
		}
	}
}
