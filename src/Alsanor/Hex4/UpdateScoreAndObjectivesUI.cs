/*
 * Builds objective progress entries from the level's winning conditions and sends them, with round
 * completion and score, to the UI. During the initial board render the init signal is used. In
 * every other phase the update signal is used, and the values are also stored in the shared args
 * object. The condition kinds are tried in priority order: minimum score first, then moves-over,
 * then type and colour conditions together.
 */
#region Using Directives

using strange.extensions.command.impl;
using System.Collections.Generic;

#endregion

namespace Alsanor.Hex4
{
public class UpdateScoreAndObjectivesUI : Command
{
    #region Injections

    [Inject]
    public IObjectives objectives { get; set; }

    [Inject]
    public IScore score { get; set; }

    [Inject]
    public ILevel levelConfig { get; set; }

    [Inject]
    public IRound round { get; set; }

    [Inject]
    public ScoreAndObjectivesUpdatedSignal scoreAndObjectivesUpdated { get; set; }

    [Inject]
    public InitScoreAndObjectivesSignal initScoreAndObjectives { get; set; }

    [Inject]
    public IColors colors { get; set; }

    [Inject]
    public IGamePhases phases { get; set; }

    [Inject]
    public IScoreAndObjectivesUpdatedArgs scoreAndObjectivesArgs { get; set; }

    #endregion

    #region implemented abstract members of Command

    public override void Execute()
    {
        var progress = CalcProgressInfo();

        float completionPercentage = round.progress;

        // While the initial board renders, the init signal is sent and the shared args are left
        // unchanged.
        if (phases.currentType == PhaseType.RenderInitialBoard) {
            initScoreAndObjectives.Dispatch(progress, completionPercentage, score);
        } else {
            scoreAndObjectivesUpdated.Dispatch(progress, completionPercentage, score);
            // The latest progress and completion are kept in the injected args object for other
            // readers.
            scoreAndObjectivesArgs.progress = progress;
            scoreAndObjectivesArgs.completionPercentage = completionPercentage;
        }
    }

    #endregion

    #region private logic

    private IList<ObjectiveProgress> CalcProgressInfo()
    {
        var progress = new List<ObjectiveProgress>();

        // A score condition produces a single entry, and any other conditions are ignored.
        if (levelConfig.minScoreWinningCondition > 0)
        {
            var objectiveProgress = new ObjectiveProgress(score.amount, levelConfig.minScoreWinningCondition);
            objectiveProgress.objectives.Add("score");
            progress.Add(objectiveProgress);
        }
        else if (levelConfig.movesOver)
        {
            // Moves-over levels show moves made against the level's maximum, with the label
            // hidden.
            var objectiveProgress = new ObjectiveProgress(round.moves, levelConfig.maxMoves);
            objectiveProgress.objectives.Add("movesOver");
            objectiveProgress.isHideLabel = true;
            progress.Add(objectiveProgress);
        }
        else if (levelConfig.typeWinningConditions.Count > 0 || levelConfig.colorWinningConditions.Count > 0)
        {
            foreach (var winningCondition in levelConfig.typeWinningConditions)
            {
                int count = objectives.GetTypeCount(winningCondition.Key);
                // The target adds any extra amount the round requires for that item type.
                int winningConditionAmount = winningCondition.Value + round.GetExtraWinningCondition(winningCondition.Key);
                var objectiveProgress = new ObjectiveProgress(count, winningConditionAmount, winningCondition.Key);
                progress.Add(objectiveProgress);
            }

            foreach (var winningCondition in levelConfig.colorWinningConditions)
            {
                int count = objectives.GetColorCount(winningCondition.colors);
                int winningConditionAmount = winningCondition.amount;
                var objectiveProgress = new ObjectiveProgress(count, winningConditionAmount, winningCondition.colors, colors);
                progress.Add(objectiveProgress);
            }
        }

        // The list is empty when the level defines none of these conditions.
        return progress;
    }

    #endregion
}
}
