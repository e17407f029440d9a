/*
 * Signal and command that switch the game to the RenderResultingBoard phase. Execute's only step
 * is the Enter call with that phase; the services and signals are filled in by injection before it
 * runs.
 */
using strange.extensions.signal.impl;
using strange.extensions.command.impl;


namespace Alsanor.Hex4 {
    public class EnterRenderResultSignal : Signal {}

    public class EnterRenderResult : EnterPhase {
        [Inject]
        public ICompanion companion { get; set; }
        [Inject]
        public RecycleSystem recycler { get; set; }
        [Inject]
        public UpdateGameUISignal updateGameUI { get; set; }
        [Inject]
        public IOverlayText overlayText {get; set;}
        [Inject]
        public ShowHintMessageSignal showHintMessage {get; set;}
        [Inject]
        public ITutorial tutorial {get;set;}
        [Inject]
        public ILocalizationService localizationService {get;set;}
        [Inject]
        public IBoss boss { get; set; }
        [Inject]
        public IViralSpread viralSpead { get; set; }

		public override void Execute() {
			Enter(PhaseType.RenderResultingBoard);
        }   
    }
}
