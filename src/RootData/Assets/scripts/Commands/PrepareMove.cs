/*
 * Clears any hint, then searches the whole board for possible moves. When there are none, it asks
 * CreatePossibleMovesSignal to make some, records the creation in round stats, and either ends the
 * round with NoMovePossible or starts input. Unlike PrepareNextMove, it neither refills the board
 * nor changes phase.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class PrepareMove : Command
    {
        [Inject] public IRound round { get; set; }
        [Inject] public IBoard board { get; set; } 

        [Inject] public IRoundStats roundStats { get; set; }
        [Inject] public HandleViralSpreadingSignal handleViralSpreading { get; set; }
        [Inject] public FindPossibleMovesSignal findPossibleMoves { get; set; }
        [Inject] public IGamePhases phases { get; set; }

        [Inject] public InitInputSignal initInput { get; set; }
        [Inject] public CreatePossibleMovesSignal createPossibleMoves { get; set; }
        [Inject] public HandleLossSignal handleLoss { get; set; }
        [Inject] public ResetHintSignal resetHint { get; set; }


        public override void Execute()
        {
            resetHint.Dispatch();

            List<PossibleMove> possibleMoves = new List<PossibleMove>();
            // The search fills the list in place; only its count is used here.
            findPossibleMoves.Dispatch(possibleMoves, board.allIndices, false);

            if (possibleMoves.Count == 0)
            {
                int moveType = (possibleMoves.Count != 0) ? 1 : 2;
                ReturnValue<int> created = new ReturnValue<int>();
                createPossibleMoves.Dispatch(moveType, created);

                if (moveType == 1)
                {
                    roundStats.singleMovesCreated += 1;
                }
                else
                {
                    roundStats.doubleMovesCreated += 1;
                }

                // Zero created means the board still has no move, so the round is lost; otherwise
                // InitInputSignal readies the turn.
                if (created.value == 0)
                {
                    handleLoss.Dispatch(LossReasonId.NoMovePossible);
                }
                else
                {
                    initInput.Dispatch();
                }
            }
            else
            { 
                initInput.Dispatch();
            } 
        }  
    } 
}
