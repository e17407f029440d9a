/*
 * Runs the board's own actions between player moves and takes only one path. Spider and viral
 * spreading come first; if either runs, nothing else happens this pass. Otherwise a stunned boss
 * acts; failing that, a boss plays its next pattern step after a swap. When the boss does neither,
 * magnets respawn, climbers spawn, cannons rotate, and the board is refilled and searched, which
 * either starts the next turn or ends the round. InitInput later clears boss.executedAction and
 * re-enables spider spreading.
 */
using System;
using System.Collections.Generic;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class PrepareNextMove : Command
    {
        [Inject] public IRound round { get; set; }
        [Inject] public IBoard board { get; set; } 

        [Inject] public IRoundStats roundStats { get; set; }
        [Inject] public IViralSpread viralSpread { get; set; }

        [Inject] public RefillDropItemsSignal handleRefillDroppables { get; set; }
        [Inject] public HandleViralSpreadingSignal handleViralSpreading { get; set; }
        [Inject] public HandleSpiderSpreadingSignal handleSpiderSpreading { get; set; }
        [Inject] public FindPossibleMovesSignal findPossibleMoves { get; set; }
        [Inject] public CheckForViralSpreadingSignal checkForViralSpreading { get; set; }
        [Inject] public IGamePhases phases { get; set; }

        [Inject] public InitInputSignal initInput { get; set; }
        [Inject] public CreatePossibleMovesSignal createPossibleMoves { get; set; }
        [Inject] public HandleLossSignal handleLoss { get; set; }
        [Inject] public RespawnMagnetsSignal respawnMagnets { get; set; }
        [Inject] public HandleSpawnClimberSignal handleSpawnClimber { get; set; }

        [Inject] public IBoss boss { get; set; }
        [Inject] public MoveBossSignal moveBoss { get; set; }
        [Inject] public ActivateBossActionSignal activateBossAction { get; set; }
        [Inject] public ActivateBossStunnedActionSignal activateBossStunnedAction { get; set; }
        [Inject] public CheckCreatePossibleMovesSignal checkCreatePossibleMoves { get; set; }
        [Inject] public RotateCannonsSignal rotateCannons { get; set; }
        [Inject] public TurnEndSignal turnEndSignal { get; set; }
        [Inject] public ResetCompanionTargetsSignal resetCompanionTargets { get; set; }
        [Inject] public IItemHelper itemHelper { get; set; }
        [Inject] public ITutorial tutorial { get; set; }
        public override void Execute()
        {
            var isSpreading = false;

            if (IsSpiderSpreading())
            {
                handleSpiderSpreading.Dispatch();
                isSpreading = true; 
                // Clearing the flag allows only one spider spread until InitInput sets it again.
                viralSpread.isSpiderSpreading = false;
            }

            if (viralSpread.isSpreading)
            {
                handleViralSpreading.Dispatch(); 
                isSpreading = true;  
            }

            // A spreading pass ends here without entering a phase or starting input.
            if(isSpreading)
            {
                // do nothing.
            }
            else if (ShouldExecuteBossStunnedAction()) 
            {
                // Marking the action keeps the boss from acting again until InitInput clears it;
                // hitNumInStunned goes up by one per stunned action.
                boss.executedAction = true;
                activateBossStunnedAction.Dispatch((int)ActiveBossStunnedType.FORBIDSKILL);
                boss.hitNumInStunned += 1;
            }
            else if(ShouldExecuteBossAction()) 
            {
                boss.executedAction = true;
                // A null or empty pattern does nothing here, yet the boss is still marked as
                // having acted.
                if (!String.IsNullOrEmpty(boss.currentBossData.pattern))
                {
                    char bossAction = boss.currentBossData.pattern[boss.currentActionIndex];

                    // Letters A to L map to skill indices 0 to 11, so 'C' gives 2; 'X' sends -1
                    // and 'M' moves the boss. Any other character does nothing, though the index
                    // still advances.
                    if (bossAction >= 'A' && bossAction < 'M')
                    {
                        //active skill
                        activateBossAction.Dispatch(bossAction - 'A');
                    }
                    else if (bossAction == 'X')
                    {
                        //place
                        activateBossAction.Dispatch(-1);
                    }
                    else if (bossAction == 'M')
                    {
                        moveBoss.Dispatch();
                    }

                    // The index wraps: with a pattern of length 4, index 3 goes back to 0.
                    boss.currentActionIndex = (boss.currentActionIndex + 1) % boss.currentBossData.pattern.Length;
                }
            }
            else
            { 
                respawnMagnets.Dispatch();
                handleSpawnClimber.Dispatch(); 
                rotateCannons.Dispatch();
                PrepareMove();
            } 

            // This runs after every path, spreading included, but only once the tutorial is over.
            if(tutorial.IsTutorialEnd())
            { 
                resetCompanionTargets.Dispatch();
            }
        }

        /// <summary>
        /// True only if the spider flag is set and some cell's cover has a Factory of type SPIDER
        /// that itemHelper does not report as constrained; the scan stops at the first such cell.
        /// </summary>
        bool IsSpiderSpreading()
        {
            if(!viralSpread.isSpiderSpreading)
            {
                return false;
            }
            for (int i = 0; i < board.count; i++)
            {
                var entity = board.GetItemAt(LayerId.Covers,  i);
                if(entity.HasComponent(CId.Factory) && !itemHelper.IsCoverConstrain(i))
                { 
                    var factoryType =  entity.GetComponent<FactoryType>(CId.Factory);
                    if (factoryType.type == FactoryType.SPIDER)
                    {
                        return true; 
                    } 
                }
            }
            return false;
        }

        //boss stunned
        bool ShouldExecuteBossStunnedAction()
        {
            // A stunned boss acts whether or not the last action was a swap, as long as it has not
            // acted this turn.
            var shouldAct = boss.currentBossData != null &&
                !boss.executedAction && boss.isStunned;
            return shouldAct;
        }

        bool ShouldExecuteBossAction()
        { 
            // The first time the other conditions hold while the boss is asleep, the boss only
            // wakes and this returns false, so that pass takes the normal path; after that, a swap
            // lets it act.
            var shouldAct = (
                boss.currentBossData != null &&
                round.lastActionType == LastActionType.Swap &&
                !boss.executedAction && 
                !boss.isStunned);

            if(round.lastActionType == LastActionType.Swap && shouldAct && !boss.isWake)
            {
                boss.isWake = true;
                return false;
            }
            else
                return shouldAct;
        }

        /// <summary>
        /// Refills droppables before the search so that the count reflects the refilled board. The
        /// count goes into possibleMovesHistory only while round.createPossibleMove is set.
        /// </summary>
        void PrepareMove()
        {
            handleRefillDroppables.Dispatch();

            List<PossibleMove> possibleMoves = new List<PossibleMove>();
            findPossibleMoves.Dispatch(possibleMoves, board.allIndices, false);

            if (round.createPossibleMove)
            {
                roundStats.possibleMovesHistory.Add(possibleMoves.Count);
            }  

            // With no moves, creation is tried once and round.createPossibleMove is cleared. Zero
            // created ends the round; success enters RenderResultingBoard, and the method returns
            // without starting input.
            if (possibleMoves.Count == 0)
            {
                int moveType = (possibleMoves.Count != 0) ? 1 : 2;
                ReturnValue<int> created = new ReturnValue<int>();
                createPossibleMoves.Dispatch(moveType, created);
                round.createPossibleMove = false;

                if (moveType == 1)
                {
                    roundStats.singleMovesCreated += 1;
                }
                else
                {
                    roundStats.doubleMovesCreated += 1;
                }

                if (created.value == 0)
                {
                    handleLoss.Dispatch(LossReasonId.NoMovePossible);
                }
                else
                {
                    // do not directly start level. Instead, delay input by 1 frame so that the 
                    // new board is seen on screen.
                    phases.Enter(PhaseType.RenderResultingBoard);
                }
                return;
            } 
            else
            {
                // With moves available, viral spreading is checked and input is readied; only then
                // is TurnEndActions entered and TurnEndSignal sent.
                checkForViralSpreading.Dispatch();

                initInput.Dispatch();

                phases.Enter(PhaseType.TurnEndActions);

                turnEndSignal.Dispatch();
            } 
        }
    }
    
}
