/*
 * Decides whether the current round is won and computes its progress. Each condition group
 * (minimum score, moves, item types, skills, colors) can set one of two flags. The round is won
 * when at least one condition is fulfilled and none has failed. Required and collected amounts are
 * summed into round.progress and the round stats. When the level has boss hitpoints, objective
 * hitpoints are recomputed through a signal.
 */
using System.Collections.Generic;
using System;
using Alsanor.Hex4;
using strange.extensions.command.impl;


namespace Alsanor.Hex4
{
    public class CheckWinningConditions : Command
    {
        [Inject] public ReturnValue<bool> gameWon { get; set; }
        [Inject] public ILevel level { get; set; }
        [Inject] public IScore score { get; set; }
        [Inject] public IObjectives objectives { get; set; }
        [Inject] public IRound round { get; set; }
        [Inject] public CalculateObjectiveHitpointsSignal calculateObjectiveHitpoints { get; set; }
        [Inject] public IRoundStats roundStats { get; set; }

        /// <summary>
        /// Set by CheckAmount and by the score and moves checks; both are reset at the start of
        /// each Execute.
        /// </summary>
        private bool _conditionFullfilled = false;
        private bool _conditionFailed = false;

        public override void Execute()
        {
            _conditionFullfilled = false;
            _conditionFailed = false;

            int totalAmount = 0;
            int collectedAmount = 0;

            if (level.minScoreWinningCondition>0) {

                totalAmount += level.minScoreWinningCondition;
                collectedAmount += score.amount;

                // The comparison is strict: with a minimum of 1000, a score of exactly 1000 does
                // not count. The score condition holds only if it is not true that the level has a
                // move limit and round.moves is still below round.maxMoves.
                bool minScoreReached = score.amount > level.minScoreWinningCondition;
                bool maxMovesReached = level.maxMoves > 0 && round.moves < round.maxMoves;

				if (minScoreReached && !maxMovesReached) {
					_conditionFullfilled = true;
				}
            }


            if (level.movesOver) {
                // This assigns rather than adds: when moves are over, the totals from the score
                // condition are replaced by the move counts.
                totalAmount = level.maxMoves;
                collectedAmount = round.moves;
                if (collectedAmount >= totalAmount) {
                    _conditionFullfilled = true;
                }
            }


            if (level.typeWinningConditions.Count > 0) {
                int conditionTotal = 0;
				int conditionCollected = 0;
                foreach (KeyValuePair<ItemTypeId,int> condition in level.typeWinningConditions) {
                    int collectedObjectives = objectives.GetTypeCount(condition.Key);
                    // The required count includes the round's extra amount for this type, while
                    // the progress totals add only the level's base value.
                    int requiredObjectives = condition.Value + round.GetExtraWinningCondition(condition.Key);
                    Log.Info($"{condition.Key} : {collectedObjectives} / {requiredObjectives}");
                    CheckAmount(requiredObjectives, collectedObjectives);
                    conditionTotal +=condition.Value;
                    conditionCollected +=collectedObjectives;
                }

                //For all! level bosses
                if (round.initialObjectiveHitpoints > 0) {
                    // With boss hitpoints, progress counts hitpoints removed instead of items
                    // collected. For example, 500 initial and 200 left adds 500 to the total and
                    // 300 to collected. The listener fills hitpointsSum, which is stored back into
                    // the round.
                    ReturnValue<int> hitpointsSum = new ReturnValue<int>();
                    calculateObjectiveHitpoints.Dispatch(hitpointsSum);
                    round.objectiveHitpoints = hitpointsSum.value;
                    totalAmount += round.initialObjectiveHitpoints;
                    collectedAmount += round.initialObjectiveHitpoints - round.objectiveHitpoints;
                }
                else {
                    totalAmount += conditionTotal;
                    collectedAmount += conditionCollected;
                }

            }


            if (level.skillWinningConditions.Count>0) {
                int conditionTotal = 0;
                int conditionCollected = 0;
                foreach (KeyValuePair<CompanionTypeId, int> condition in level.skillWinningConditions) {
                    // Each skill condition is checked against its own counts, which are then added
                    // to the totals.
                    conditionCollected = objectives.GetSkillCount(condition.Key);
                    conditionTotal = condition.Value;   
                    CheckAmount(conditionTotal, conditionCollected);
                    totalAmount += conditionTotal;
                    collectedAmount += conditionCollected;
                }
            }

            foreach (ColorWinningCondition condition in level.colorWinningConditions) {
                int collectedObjectives = 0;
                string colors = string.Empty;
                foreach (ColorId color in condition.colors) {
                    collectedObjectives += objectives.GetColorCount(color);
                    colors += color + " ";
                }

                Log.Info($"{colors} : {collectedObjectives} / {condition.amount}");
                CheckAmount(condition.amount, collectedObjectives);
                totalAmount += condition.amount;
                // Collected is capped at the required amount so overshoot does not inflate
                // progress: needing 10 and having 14 adds 10.
                collectedAmount += Math.Min(collectedObjectives, condition.amount);
            }

            // For example, 30 collected out of 40 required gives 0.75.
            round.progress = (float)collectedAmount / (float)totalAmount;
            Log.Info($"ROUND PROGRESS : {collectedAmount} / {totalAmount} [{level.name}]");
            roundStats.objectiveItemsRequired = totalAmount;
            roundStats.objectiveItemsCollected = collectedAmount;
            // The round is won only if some check was fulfilled and no check failed, so one unmet
            // type, skill or color condition blocks the win.
            gameWon.value = _conditionFullfilled && !_conditionFailed;
        }

        /// <summary>
        /// Records one comparison: reaching or exceeding the requirement (5 of 5) fulfills, and
        /// anything less fails.
        /// </summary>
        public void CheckAmount(int amountRequired, int amountCollected)
        {
            if (amountCollected >= amountRequired) {
                _conditionFullfilled = true;
            }
            else {
                _conditionFailed = true;
            }
        }
    }
}
