/*
 * Starts a loaded game round: wires per-frame game updates to the tick service, marks the game
 * loaded, initializes passive skills and views, resets the tutorial and round statistics, records
 * the objective hitpoints, enters the RenderInitialBoard phase and announces the load. The boss
 * entity and boss data are looked up last, after gameLoaded and updateGameUI have been dispatched.
 */
using Entitas;
using strange.extensions.command.impl;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
    public class InitGame : Command
    {
        [Inject]
        public IContextView view { get; set; }
        [Inject]
        public MediateViewSignal mediateView { get; set; }
        [Inject]
        public IGamePhases phases { get; set; }

        [Inject]
        public AddTouchesSignal addTouches { get; set; }
        [Inject]
        public CheckForViralSpreadingSignal checkForViralSpreading { get; set; }
        [Inject]
        public ITutorial tutorial { get; set; }
        [Inject]
        public IRoundStats roundStats { get; set; }
        [Inject]
        public IRound round { get; set; }
        [Inject]
        public UpdateGameUISignal updateGameUI { get; set; }
        [Inject]
        public GameLoadedSignal gameLoaded { get; set; }
        [Inject]
        public CalculateObjectiveHitpointsSignal calculateObjectiveHitpoints { get; set; }
        [Inject]
        public IBoss boss { get; set; }
        [Inject]
        public IGameConfig gameConfig { get; set; }
        [Inject]
        public ILevel level { get; set; }
        [Inject]
        public IBoard board { get; set; }
        [Inject]
        public IGame game { get; set; }
        [Inject]
        public IUser user { get; set; }
        [Inject]
        public IPassiveSkillDataPerRound_Game passiveSkillDataPerRound_Game { get; set; }
        [Inject]
        public ITickService tickService { get; set; }
        [Inject]
        public IGameFrameUpdate gameFrameUpdate { get; set; }
        [Inject]
        public IUIState uiState { get; set; }
        [Inject]
        public InitGameViews initGameViews { get; set; }

        private void InitGameFrameUpdate()
        {
            gameFrameUpdate.phases = null;
            // The phases and command queue are fetched from the injection binder each time, so
            // gameFrameUpdate uses the instances bound when this command runs.
            gameFrameUpdate.phases = injectionBinder.GetInstance<IGamePhases>();

            gameFrameUpdate.commandQueue = null;
            gameFrameUpdate.commandQueue = injectionBinder.GetInstance<ICommandQueue>();

            // Removing before adding keeps exactly one subscription when InitGame runs more than
            // once; removing a handler that is not subscribed does nothing.
            tickService.onFrameUpdate -= gameFrameUpdate.OnGameFrameUpdate;
            tickService.onFrameUpdate += gameFrameUpdate.OnGameFrameUpdate;
        }

        private void InitGameView()
        {
            // The context view is mediated only on the first game init, while initGameViews is
            // dispatched on every init.
            if (!uiState.gameState.isGameInit)
            {
                mediateView.Dispatch(view);
                uiState.gameState.isGameInit = true;
            }
            initGameViews.Dispatch();          
        }

        public override void Execute()
        {
            InitGameFrameUpdate();

            game.loaded = true;

            passiveSkillDataPerRound_Game.InitPassiveSkills();

            InitGameView();

            // init specific game stuff
            addTouches.Dispatch();
            checkForViralSpreading.Dispatch();
            tutorial.Reset();
            roundStats.Reset();
            var objectiveHitpoints = new ReturnValue<int>();
            // The signal fills the ReturnValue, and its value becomes the round's starting
            // objective hitpoints.
            calculateObjectiveHitpoints.Dispatch(objectiveHitpoints);
            round.initialObjectiveHitpoints = objectiveHitpoints.value;

            phases.Enter(PhaseType.RenderInitialBoard);
            gameLoaded.Dispatch();
            updateGameUI.Dispatch();
            // Takes the first item on the Items layer with a BossPivot component, and the config
            // entry for the level's boss name.
            boss.currentBoss = board.FindFirstItemWithComponent(LayerId.Items, CId.BossPivot);
            boss.currentBossData = gameConfig.GetBoss(level.bossName);
        }
    }
}
