/*
 * Stores the round's final score and moves the current cascade count into the history. For lost
 * rounds only, it also copies the companion's charge figures and increments movesCompanionCharged
 * when the companion is Ready.
 */
#region Using Directives

using System;
using strange.extensions.command.impl;

#endregion

namespace Alsanor.Hex4
{
public class UpdatedRoundStats : Command
{
    [Inject]
    public Boolean gameWon { get; set; }

    [Inject]
    public IRoundStats roundStats { get; set; }

    [Inject]
    public IRound round { get; set; }

    [Inject]
    public IScore score { get; set; }

    [Inject]
    public ICompanion companion { get; set; }

    public override void Execute()
    {
        roundStats.score = score.amount;
        roundStats.cascadesHistory.Add(roundStats.amountCascades);
        // Reset after being recorded, so the next count starts from zero.
        roundStats.amountCascades = 0;

        if (!gameWon)
        {
            roundStats.companionRequiredCharge = companion.requiredCharge;
            roundStats.companionTotalCharge = (int)companion.totalCharge;
            if (companion.state == CompanionState.Ready)
            {
                roundStats.movesCompanionCharged++;
            }
        }
    }
}
}
