/*
 * Removes every climber collected in climbersReachedTop, then optionally resumes play. Each
 * climber is marked PreventScoring, dispatched for removal with its view removed and nothing
 * spawned, and barred from RegisterObjective. When resumeGame is true, the mode returns to
 * Running, and handle items is either queued as the paused phase or entered at once.
 */
using strange.extensions.command.impl;
using Entitas;

namespace Alsanor.Hex4 
{
    public class ClearFinishedClimbers : Command
    {

        [Inject]
        public bool resumeGame { get; set; }

        [Inject]
        public IClimber climber{ get; set; }

        [Inject]
        public RemoveAndScoreItemSignal removeAndScore{ get; set; }

        [Inject]
        public IRound round{ get; set; }

        [Inject]
        public IGamePhases phases{ get; set; }

        [Inject]
        public IViralSpread viralSpread{ get; set; }

        [Inject]
        public EnterHandleItemsSignal handleItems { get; set; }


        public override void Execute ()
        {
            foreach (var item in climber.climbersReachedTop)
            {
                item.EnsureComponent(CId.PreventScoring);
                removeAndScore.Dispatch(item, new RemoveAndScoreItem.Options
                {
                    removeView = true,
                    spawnItem = false,
                });
                item.PreventComponent(CId.RegisterObjective);
            }
            // Emptied here so the same climbers are not removed again the next time this command
            // runs.
            climber.climbersReachedTop.Clear();

            if (resumeGame) 
            {
                round.gameMode = GameMode.Running;
                // While pausing, entering a phase now is deferred by recording HandleItems as the
                // phase to resume into.
                if(phases.currentType == PhaseType.Pausing)
                {
                    round.pausedPhase = PhaseType.HandleItems;
                }
                else
                {
                    viralSpread.isSpreading = false;
                    handleItems.Dispatch();
                }
            }
        }
    }
}
