/*
 * Readies the board for a player turn. The first call, made while the round is Idle, only sets it
 * running; later calls advance the tutorial instead. It then starts companion charging, prepares
 * hints and sets the per-turn flags again. PrepareNextMove, for example, clears isSpiderSpreading
 * after a spread and sets executedAction after a boss action, so those can fire once more.
 */
using strange.extensions.signal.impl;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class InitInput : Command
    {
        [Inject] public IRound round { get; set; }
        [Inject] public ICompanion companion { get; set; }
        [Inject] public AdvanceTutorialSignal advanceTutorial { get; set; }

        [Inject] public PrepareHintSignal prepareHint { get; set; }
        [Inject] public IDropping dropping { get; set; }
        [Inject] public IClimber climber { get; set; }
        [Inject] public IBoss boss { get; set; }
        [Inject] public IViralSpread viralSpread { get; set; }
        [Inject] public IPassiveSkillDataPerRound passiveSkillDataPerRound { get; set; }

        public override void Execute()
        {

            if (round.gameMode == GameMode.Idle)
            {
                round.gameMode = GameMode.Running;
            }
            else
            {
                advanceTutorial.Dispatch();
            }

            // Only an Idle companion starts charging; any other state is kept.
            if (companion.state == CompanionState.Idle)
            {
                companion.state = CompanionState.Charging;
            }

            prepareHint.Dispatch();

            dropping.shouldSpawn = true;
            dropping.shouldSpawnTreasure = true;
            climber.shouldClimb = true;
            viralSpread.isSpiderSpreading = true;
            boss.executedAction = false;
        }
    }
}
