/*
 * Runs once a move has fully resolved and decides what comes next. It fires the combo, companion
 * and stats signals, asks CheckWinningConditionsSignal for the win flag and re-arms bomb items. It
 * then takes one of four branches: a win goes to HandleWinSignal; used-up moves either create a
 * move or end the round through HandleLossSignal; a climber at the top ends the round; anything
 * else shows a cascade message and dispatches PrepareNextMoveSignal. The win check comes first, so
 * a winning last move is never counted as a loss.
 */
using System.Xml.Serialization;
using Entitas;
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class HandleEndOfMove : Command
    {
        [Inject] public CheckWinningConditionsSignal checkWinningConditions { get; set; }
        [Inject] public IRound round { get; set; }

        [Inject] public ILevel level { get; set; }

        [Inject] public ILocalizationService localizationService { get; set; }
        [Inject] public HandleWinSignal handleWin { get; set; }
        [Inject] public HandleLossSignal handleLoss { get; set; }

        [Inject] public PrepareNextMoveSignal prepareNextMove { get; set; }

        [Inject] public UpdateRoundStatsSignal updateRoundStats { get; set; }

        [Inject] public MoveEndCompanionSignal moveEndCompanion { get; set; }

        [Inject] public UpdateGameUISignal updateGameUI { get; set; }

        [Inject] public IOverlayText overlayText { get; set; }
        [Inject] public IBoss boss { get; set; }
        [Inject] public IClimber climber { get; set; }
        [Inject] public SetCompanionCharacterAnimationSignal setCompanionCharacterAnimation { get; set; }
        [Inject] public FindPossibleMovesSignal findPossibleMoves { get; set; }
        [Inject] public IBoard board { get; set; }
        [Inject] public CheckCreatePossibleMovesSignal checkCreatePossibleMoves { get; set; }
        [Inject] public CreatePossibleMovesSignal createPossibleMoves { get; set; }
        [Inject] public ComboSignal comboSignal { get; set; }
        [Inject] public IUIState uiState {get;set;}

        public override void Execute()
        { 
            uiState.victoryView.CaculateMaxColorsByOneMove();
            uiState.victoryView.ClearGetColorsByOneMove();
            comboSignal.Dispatch(-1);
            moveEndCompanion.Dispatch();

            // The flag is read straight after Dispatch, so the listener has to fill it
            // synchronously.
            ReturnValue<bool> isGameWonResult = new ReturnValue<bool>();
            checkWinningConditions.Dispatch(isGameWonResult);
            var isGameWon = isGameWonResult.value;

            // Stats receive the outcome before any win or loss signal is sent.
            updateRoundStats.Dispatch(isGameWon);

            bool forceNextMove = false; 

            RestToActivateOnceOnHit();

            HandleResult(isGameWon, forceNextMove); 
        }

        /// <summary>
        /// Walks every StoneBomb and every CountDownBomb on the Items layer and ensures each
        /// carries ToActivateOnceOnHit again once the move is over.
        /// </summary>
        private void RestToActivateOnceOnHit()
        {  
            foreach (var entity in board.FindItemsWithComponent(LayerId.Items, CId.StoneBomb))
            { 
                entity.EnsureComponent(CId.ToActivateOnceOnHit);
            }

            foreach (var entity in board.FindItemsWithComponent(LayerId.Items, CId.CountDownBomb))
            { 
                entity.EnsureComponent(CId.ToActivateOnceOnHit);
            }
        }

        /// <summary>
        /// Prunes climbersReachedTop in place. The list is copied, cleared, then refilled with only
        /// the entries that are non-null and still have a BoardPosition, so [a with position, null,
        /// b without] becomes [a]. It runs before the branches, so a climber that has left the
        /// board cannot cause a ClimberReachedTop loss.
        /// </summary>
        private void CheckTopClimbers()
        {
            if(climber.climbersReachedTop != null && climber.climbersReachedTop.Count > 0)
            { 

                var tempClimbers = new List<Entity>(climber.climbersReachedTop);
                climber.climbersReachedTop.Clear();

                for(int i = 0; i < tempClimbers.Count; i++)
                {
                    var climberEntity = tempClimbers[i];
                    if (climberEntity != null && climberEntity.HasComponent(CId.BoardPosition))
                    { 
                        climber.climbersReachedTop.Add(climberEntity);
                    }
                }
            }
        }

        private void HandleResult(bool isGameWon, bool forceNextMove)
        {
            CheckTopClimbers();

            if (isGameWon)
            { 
                handleWin.Dispatch();
                updateGameUI.Dispatch();
                setCompanionCharacterAnimation.Dispatch("combo",true);
            }
            else if (PlayerOutOfMoves() && !forceNextMove)
            {
                // Entered only when the level caps moves and they are used up. The whole board is
                // searched, and CheckCreatePossibleMovesSignal decides from that list whether a
                // move may be created instead of losing.
                List<PossibleMove> possibleMoves = new List<PossibleMove>();
                findPossibleMoves.Dispatch(possibleMoves, board.allIndices, false);

                ReturnValue<bool> shouldCreatePossibleMoveResult = new ReturnValue<bool>();
                checkCreatePossibleMoves.Dispatch(shouldCreatePossibleMoveResult, possibleMoves);

                if (shouldCreatePossibleMoveResult.value)
                {
                    // Type 1 when moves were found and 2 when the list is empty;
                    // round.createPossibleMove is cleared once creation has been attempted.
                    int moveType = (possibleMoves.Count != 0) ? 1 : 2;
                    ReturnValue<int> created = new ReturnValue<int>();
                    createPossibleMoves.Dispatch(moveType, created);
                    round.createPossibleMove = false;

                    // A created count of zero means no move could be made, which ends the round
                    // with NoMovePossible.
                    if (created.value == 0)
                    {
                        handleLoss.Dispatch(LossReasonId.NoMovePossible);
                        uiState.defeatViewState.lossReason = LossReasonId.NoMovePossible;
                    }
                }
                else
                {
                    // Creation was refused, so the loss is OutOfMoves; the reason is stored on
                    // defeatViewState after the signal.
                    handleLoss.Dispatch(LossReasonId.OutOfMoves);
                    uiState.defeatViewState.lossReason = LossReasonId.OutOfMoves;
                }
                updateGameUI.Dispatch();
                setCompanionCharacterAnimation.Dispatch("aseru",true);
            } 
            else if (climber.climbersReachedTop.Count > 0 && !forceNextMove)
            {
                // Reached only when moves remain or the level sets no move cap.
                handleLoss.Dispatch(LossReasonId.ClimberReachedTop);
                uiState.defeatViewState.lossReason = LossReasonId.ClimberReachedTop;
                updateGameUI.Dispatch();
                setCompanionCharacterAnimation.Dispatch("aseru",true);
            } 
            else
            {
                // Play continues: the cascade message is shown and the count reset before the next
                // move is prepared.
                HandleCascadeScoreMessage();

                prepareNextMove.Dispatch(); 
            }
        }

        /// <summary>
        /// True only when the level sets a positive maxMoves and round.moves has reached
        /// round.maxMoves. With a cap of 20, 20 moves gives true and 19 gives false; a level
        /// maxMoves of 0 never runs out.
        /// </summary>
        bool PlayerOutOfMoves()
        {
            return level.maxMoves > 0 && !(round.moves < round.maxMoves);
        }

        /// <summary>
        /// Maps round.cascades to localized reward text: 3–5 uses ui_cascadereward_3, 6–9 uses _4,
        /// 10 or more uses _5, and fewer than 3 shows nothing. For example, 7 cascades shows the _4
        /// text. The count is reset to 0 in every case, so each move starts its own tally.
        /// </summary>
        void HandleCascadeScoreMessage()
        {
            int count = round.cascades;
            string id = null;

            if (count >= 3 && count <= 5)
            {
                id = localizationService.GetText("ui_cascadereward_3");
            }
            else if (count >= 6 && count <= 9)
            {
                id = localizationService.GetText("ui_cascadereward_4");
            }
            else if (count >= 10)
            {
                id = localizationService.GetText("ui_cascadereward_5");
            }

            if (!string.IsNullOrEmpty(id))
            {
                overlayText.Set(HintMessageType.Cascade,id);
            }

            round.cascades = 0;
        }
    } 
}
