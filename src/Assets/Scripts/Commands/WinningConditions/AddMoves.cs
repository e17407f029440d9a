/*
 * Grants extra moves to the round. If moves remain, play restarts: a paused game resumes into
 * input, otherwise the next move is prepared. It then refreshes the UI and sets the companion's
 * animation.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class AddMoves : Command
	{
		[Inject]
		public int movesAmount{ get; set;}
		[Inject]
		public IRound round{ get; set;}
		[Inject]
		public IGamePhases phases{get;set;}
		[Inject]
		public PrepareNextMoveSignal prepareNextMove{get;set;}
		[Inject]
		public UpdateGameUISignal updateGameUI{get;set;}
		[Inject]
		public IViralSpread viralSpread{get;set;}
		[Inject]
		public SetCompanionCharacterAnimationSignal setCompanionCharacterAnimation{get;set;}
		[Inject]
		public ICompanion companion{get;set;}

		public override void Execute ()
		{
			round.maxMoves += movesAmount;
			if (round.moves < round.maxMoves) {
				round.gameMode = GameMode.Running;
				if (phases.currentType == PhaseType.Pausing) {
					round.pausedPhase =  PhaseType.ReceivingInput;
				} else {
					viralSpread.isSpreading = false;
					prepareNextMove.Dispatch ();
				}
			}
			updateGameUI.Dispatch ();
			// With no move limit the result is -1. With 20 maximum moves and 17 used, 3 are left
			// and the animation is not changed. Otherwise it plays skill if the companion is ready
			// and idle if not.
			int moveLeft = round.maxMoves <= 0 ? -1 : round.maxMoves - round.moves;
			if (moveLeft <= 5 && moveLeft > 0) {
				//nothing
			} else {
				if (companion.state == CompanionState.Ready) {
					setCompanionCharacterAnimation.Dispatch ("skill", true);
				} else {
					setCompanionCharacterAnimation.Dispatch ("idle", true);
				}
			}
		}
	}
}
