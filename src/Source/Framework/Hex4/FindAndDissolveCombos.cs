/*
 * Runs one settle step of the board and decides what happens next. It first destroys recycled
 * entities, then gathers combos, activated items and dropped items into fresh lists. Combos take
 * priority and are processed as a new cascade. Any activated or dropped item, or
 * alwaysHandleItems, sends control to item handling. When nothing is left, round flags choose
 * between climber handling, the pipe and switcher phase after a user drag, countdown-bomb
 * activation after a pipe move, and finally the end of the move.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using Alsanor.Hex4;

namespace Alsanor.Hex4 {
	public class FindAndDissolveCombos : Command {

        [Inject, UsedImplicitly]
        public bool alwaysHandleItems { get; set; }

        [Inject]
		public HandleDroppingSignal handleDropping { get; set; }
		
		[Inject]
		public FindCombosSignal findCombos { get; set; }

		[Inject]
		public FindActivatedSignal findActivated { get; set; }

		[Inject]
		public ProcessCombosSignal processCombos { get; set; }

        [Inject]
        public IGamePhases phases { get; set; }

        [Inject, UsedImplicitly] public IBoard board { get; set; }

		[Inject]
		public HandleEndOfMoveSignal handleEndOfMove { get; set; }

        [Inject]
        public IRoundStats roundStats { get; set; }

        [Inject, UsedImplicitly] public RecycleSystem recycler { get; set; }

		[Inject]
		public EnterHandleItemsSignal enterHandleItems { get; set; }

		[Inject]
		public HandleClimbingSignal handleClimbing { get; set; }

		[Inject]
		public SetCompanionCharacterAnimationSignal setCompanionCharacterAnimation { get; set; }

		[Inject]
		public ICompanion companion { get; set; }

		[Inject]
		public IPassiveSkillDataPerRound_Game passiveSkillDataPerRound_Game { get; set; }

		[Inject]
		public ComboSignal comboSignal { get; set; }

		[Inject]
		public IClimber climber { get; set; }

		[Inject]
		public IRound round { get; set; }

		[Inject]
		public EnterSwitcherSystemSignal enterSwitchSystem { get; set; }

		[Inject]
		public UpdatePipeMoveSignal updatePipeMove { get; set; }

		public override void Execute() {
			// Recycling first keeps destroyed entities out of the searches below.
			recycler.Execute();

			var combos = new List<Combo>();
			findCombos.Dispatch(combos, board.allIndices, false);

			var actItems = new List<Entity>();
			findActivated.Dispatch (actItems);

			var droppedItems = new List<Entity> ();
			handleDropping.Dispatch (droppedItems);

			passiveSkillDataPerRound_Game.ResetAtCombo();
			
			if (combos.Count > 0) {
                // Each pass that finds combos adds one cascade, and the new total goes to the
                // combo signal. For example, the second such pass sends 2.
                roundStats.amountCascades += 1;

				for( int i=0; i<combos.Count; ++i ) {
					passiveSkillDataPerRound_Game.UpdateCombo( combos[i] );
				}

				comboSignal.Dispatch( roundStats.amountCascades );
				
				processCombos.Dispatch(combos);

				if( companion.currentState != "aseru" ) {
					setCompanionCharacterAnimation.Dispatch("combo", true);
				}
			}
			else if (actItems.Count > 0 || droppedItems.Count > 0 || alwaysHandleItems) {
				enterHandleItems.Dispatch();
			}
			else {
				// Climbers are checked only after a user drag. Otherwise hasClimbers is set to
				// false.
				var hasClimbers = new ReturnValue<bool>();
				if( round.isUserDrag ) {
					handleClimbing.Dispatch(hasClimbers);
					CheckTopClimbers();
				}
				else {
					hasClimbers.value = false;
				}

				if (hasClimbers.value) {
					enterHandleItems.Dispatch();
				} else if( round.isUserDrag ) {
					// Clearing isUserDrag and setting isPipeMove means that, if this command runs
					// again with nothing to handle, the next pass activates countdown bombs and
					// the one after ends the move.
					round.isUserDrag = false;

					updatePipeMove.Dispatch();
					enterSwitchSystem.Dispatch();

					round.isPipeMove = true;
				} else if( round.isPipeMove ) {
					round.isPipeMove = false;

					HandleCountDownBomb();
					
					enterHandleItems.Dispatch();
				}
				else {
					handleEndOfMove.Dispatch();

					if( companion.currentState != "aseru" ) {
						if( companion.state == CompanionState.Ready ) {
							setCompanionCharacterAnimation.Dispatch("skill", true);
						}
						else {
							setCompanionCharacterAnimation.Dispatch("idle", true);
						}
					}
				}
			}
		}

		private void HandleCountDownBomb()
		{
			var countDownBombs = board.FindItemsWithComponent( LayerId.Items, CId.CountDownRoundEndBomb );
			foreach( var item in countDownBombs ) {
				item.EnsureComponent<Activated>( CId.Activated );
			}
		}

		/// <summary>
		/// Removes climbers that lost their BoardPosition from climbersReachedTop and keeps the
		/// rest in order. It iterates a copy because the original list is cleared and refilled.
		/// </summary>
		private void CheckTopClimbers()
		{
			if (climber.climbersReachedTop.Count > 0) {
				var climbersReachedTop = new List<Entity>(climber.climbersReachedTop);
				climber.climbersReachedTop.Clear();
				for (int i=0;i < climbersReachedTop.Count; ++i) {
					var item = climbersReachedTop[i];
					if (item.HasComponent(CId.BoardPosition)) {
						climber.climbersReachedTop.Add(item);
					}
				}
			}
		}

	}
}
