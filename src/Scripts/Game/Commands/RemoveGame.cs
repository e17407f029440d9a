/*
 * Tears down a loaded game: clears the loaded flag, resets the UI game state, dispatches the
 * mission clean and hide tutorial signals, and detaches the frame update and clears the phases.
 * Last, it signals the unbinding of cross-context signals. UnbindCrossContext handles that signal:
 * for each cached signal it removes the command binder's listener and binding, then empties the
 * cache.
 */
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
    public class RemoveGame : Command
    {
        [Inject]
        public IMediatorCache mediators { get; set; }

        [Inject]
        public Hex4Context context { get; set; }

        [Inject]
        public UnbindCrossContextSignal unbindCrossContext { get; set; }

        [Inject]
        public IGame game { get; set; }

        [Inject]
        public MissionStageCleanSignal objClean { get; set; }

        [Inject]
        public IGamePhases phases { get; set; }

        [Inject]
        public IGameFrameUpdate gameFrameUpdate { get; set; }

        [Inject]
        public IUIState uiState { get; set; }

        [Inject]
        public ITickService tickService { get; set; }

        [Inject]
        public HideTutorialSignal hideTutorial { get; set; }

        public override void Execute ()
        {

            game.loaded = false;
            uiState.gameState.Reset();

            objClean.Dispatch();
            ClearGamePhases();
            hideTutorial.Dispatch();

            unbindCrossContext.Dispatch();

        }

        private void ClearGamePhases()
        {
            // Unsubscribed first so no later frame callback reaches the game update after its
            // command queue and phases are nulled.
            tickService.onFrameUpdate -= gameFrameUpdate.OnGameFrameUpdate;
            gameFrameUpdate.commandQueue = null;
            gameFrameUpdate.phases = null;
            phases.Clear();
        }

    }


    public class UnbindCrossContextSignal : Signal
    {
    }

    public class HideTutorialSignal : Signal
    {
    }


    public class UnbindCrossContext : Command
    {
        [Inject]
        public ICrossContextSignalCache crossContextSignalCache { get; set; }

        public override void Execute ()
        {
            var signals = crossContextSignalCache.signals;
            foreach( var signal in signals ){
                signal.RemoveListener( commandBinder.ReactTo );
                commandBinder.Unbind( signal );
            }
            // Cleared after the loop, because removing entries inside the foreach would invalidate
            // the enumeration.
            signals.Clear();
        }
    }
}
