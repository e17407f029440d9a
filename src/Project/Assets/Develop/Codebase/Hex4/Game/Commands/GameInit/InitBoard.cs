/*
 * Sizes the board from the level's width and height, then gives the passive-skill round data
 * references to the board, several signals, and the round, companion, objectives and boss
 * services. These are plain field assignments, so passive-skill code sees the instances injected
 * into this command when it runs.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class InitBoard : Command
    {
        [Inject]
        public IBoard board { get; set; }
        [Inject]
        public ILevel level { get; set; }
        [Inject]
        public ISettings settings { get; set; }
        [Inject]
        public IPassiveSkillDataPerRound passiveSkillData { get; set; }
        [Inject]
        public InitItemSignal initItemSignal { get; set; }
        [Inject]
        public IRound round { get; set; }
        [Inject]
        public UpdateGameUISignal updateGameUi { get; set; }
        [Inject]
        public ICompanion companion { get; set; }
        [Inject]
        public IObjectives objectives { get; set; }
        [Inject]
        public IBoss boss { get; set; }
        [Inject]
        public PrepareMoveSignal prepareMove { get; set; }

        public override void Execute()
        {
            // Init runs first, so the board handed over below is already sized.
            board.Init(level.width, level.height);

            passiveSkillData._board = board;
            passiveSkillData._initItemSignal = initItemSignal;
            passiveSkillData._round = round;
            passiveSkillData._updateGameUi = updateGameUi;
            passiveSkillData._companion = companion;
            passiveSkillData._objective = objectives;
            passiveSkillData._boss = boss;
            passiveSkillData._prepareMove = prepareMove;
        }
    }
}
