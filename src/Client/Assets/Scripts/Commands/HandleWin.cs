/*
 * Finishes a won round: copies each objective colour count into the victory view, sends
 * TurnEndSignal, then enters the Winning phase and fires the "Game!Won" event through
 * HandleScreenFlow.
 */
using strange.extensions.command.impl;
using shaco;
using Alsanor.ThreadSafe;

namespace Alsanor.Hex4
{
    public class HandleWin : HandleScreenFlow
    {
        [Inject] public TurnEndSignal turnEndSignal { get; set; }
        [Inject] public IObjectives objectives {get;set;}
        [Inject] public IUIState uiState {get;set;}

        public override void Execute()
        { 
            foreach(var src in objectives.colors.Keys)
            {
                uiState.victoryView.AddColorCount(src,objectives.colors[src]);
            }

            turnEndSignal.Dispatch();

            SwitchToPhase(PhaseType.Winning, GAME_SCREEN_ID, "Won");
        }
    }
}
