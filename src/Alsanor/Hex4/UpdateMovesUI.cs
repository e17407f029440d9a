/*
 * Sends the number of remaining moves to the UI.
 */
#region Using Directives

using strange.extensions.command.impl;

#endregion

namespace Alsanor.Hex4
{
public class UpdateMovesUI : Command
{
    #region Injections

    [Inject]
    public IRound round { get; set; }

    [Inject]
    public MovesUpdatedSignal movesUpdated { get; set; }

    [Inject]
    public ILastHurrah lastHurrah { get; set; }

    #endregion

    #region implemented abstract members of Command

    public override void Execute()
    {
        // A maxMoves of zero or less is sent as -1. Otherwise placed last-hurrah items count as
        // used, so 20 max, 15 made and 2 placed gives 3.
        int remainingMoves = round.maxMoves <= 0 ? -1 : round.maxMoves - round.moves - lastHurrah.movesPlaced;
        movesUpdated.Dispatch(remainingMoves);
    }

    #endregion
}
}
