/*
 * Handles move end for the bomb companion through MoveEndCompanion's shared logic.
 */
using Entitas;

namespace Alsanor.Hex4
{
	class MoveEndBombCompanion : MoveEndCompanion
	{
		[Inject]
		public IRound round { get; set; }

		public MoveEndBombCompanion()
		{
		}

		public override void Execute()
		{
			base.Execute();
			if(companion.remainingMoves == 0)
			{
			}
		}
	}
}
