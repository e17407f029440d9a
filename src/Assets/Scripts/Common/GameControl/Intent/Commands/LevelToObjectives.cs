/*
 * Turns a level's winning conditions into one localized objective description and a list of
 * ObjectiveProgress entries that start at 0. The description follows the first case that matches,
 * in this order: minimum score, moves-over, item-type conditions, then color conditions.
 * Separately, an entry is added for every item-type and every color condition, so a score level
 * that also has type conditions gets entries for both. The injected list and the ReturnValue are
 * filled in place for the caller.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class LevelToObjectives : Command
    {
        [Inject]
        public ILevel level { get; set; }

        [Inject]
        public IList<ObjectiveProgress> objectiveProgressList { get; set; }

        [Inject]
        public ReturnValue<string> objectiveDescription { get; set; }

        [Inject]
        public ILocalizationService localizationService { get; set; }

        [Inject]
        public IColors colors { get; set; }

        [Inject]
        public IGameConfig gameConfig { get; set; }

        public override void Execute()
        {
            // Example: a minScoreWinningCondition of 5000 gives the objective_score text with
            // 5000, and an entry with target 5000 showing 5000.
            if (level.minScoreWinningCondition > 0)
            {
                objectiveDescription.value = localizationService.GetText("objective_score",
                    level.minScoreWinningCondition);
                var objectiveProgress = new ObjectiveProgress(0, level.minScoreWinningCondition);
                objectiveProgress.objectives.Add("score");
                objectiveProgress.displayText = level.minScoreWinningCondition.ToString();
                objectiveProgressList.Add(objectiveProgress);
            }
            else if (level.movesOver)
            {
                objectiveDescription.value = localizationService.GetText("objective_moves_over", level.maxMoves);
                var objectiveProgress = new ObjectiveProgress(0, level.maxMoves);
                objectiveProgress.objectives.Add("movesOver");
                objectiveProgress.displayText = level.maxMoves.ToString();
                objectiveProgress.isHideLabel = true;
                objectiveProgressList.Add(objectiveProgress);
            }
            else if (level.typeWinningConditions.Count > 0)
            {
                // Boss targets are replaced with the boss's hitpoints only in this branch, so a
                // level that matched the score or moves-over case keeps its configured Boss
                // amount.
                var boss = gameConfig.GetBoss(level.bossName);
                if (boss != null)
                {
                    // The keys are copied first so the dictionary is written to while its own key
                    // collection is not being enumerated.
                    var keys = new List<ItemTypeId>(level.typeWinningConditions.Keys);
                    foreach (var key in keys)
                    {
                        if (key == ItemTypeId.Boss)
                        {
                            level.typeWinningConditions[key] = boss.hitpoints;
                        }
                    }
                }
                // The description uses only the first key in the dictionary's enumeration order.
                // This branch is reached only when the count is above 0, so index 0 exists.
                var winningConditions = new List<ItemTypeId>(level.typeWinningConditions.Keys);
                objectiveDescription.value = localizationService.GetText(
                    LocalizationUtil.GetObjectiveTextKey(winningConditions[0]));
            }
            else if (level.colorWinningConditions.Count > 0)
            {
                objectiveDescription.value = localizationService.GetText("objective_collect");
            }

            // This runs after the boss update above, so a Boss entry shows the hitpoints target
            // whenever that branch ran.
            foreach (var typeWinningCondition in level.typeWinningConditions)
            {
                var amount = typeWinningCondition.Value;
                var objectiveProgress = new ObjectiveProgress(0, amount, typeWinningCondition.Key);
                objectiveProgress.displayText = amount.ToString();
                objectiveProgressList.Add(objectiveProgress);
            }

            foreach (var colorWinningCondition in level.colorWinningConditions)
            {
                var amount = colorWinningCondition.amount;
                var objectiveProgress = new ObjectiveProgress(0, amount, colorWinningCondition.colors, colors);
                objectiveProgress.displayText = colorWinningCondition.amount.ToString();
                objectiveProgressList.Add(objectiveProgress);
            }
        }
    }
}
