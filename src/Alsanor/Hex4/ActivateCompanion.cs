/*
 * Base command for firing the companion on the tapped tile held in activatedIndex. A subclass's
 * Execute sets skillType, applies its own effect, then calls ActivatedCompanion to update shared
 * state and EnterHandleItemsPhase to move the game on. ActivatedCompanion resets the companion and
 * its targets, counts the use in the round stats and objectives, clears the spreading and climbing
 * flags for this move, and restores a white background.
 */
namespace Alsanor.Hex4
{
    using Entitas;
    using Alsanor.Utils.Math;

    public abstract class ActivateCompanion : strange.extensions.command.impl.Command
    {
        /// <summary>
        /// Must be set before ActivatedCompanion runs, since that call credits this skill type to
        /// the objectives.
        /// </summary>
        public CompanionTypeId skillType;

        [Inject]
        public int activatedIndex {
            get;
            set;
        }

        [Inject]
        public IBoard board {
            get;
            set;
        }

        [Inject]
        public ICompanion companion {
            get;
            set;
        }

        [Inject]
        public ResetHintSignal resetHint {
            get;
            set;
        }

        [Inject]
        public IRound round {
            get;
            set;
        }

        [Inject]
        public IRoundStats roundStats {
            get;
            set;
        }

        [Inject]
        public IGamePhases phases {
            get;
            set;
        }

        [Inject]
        public IViralSpread viralSpread {
            get;
            set;
        }

        [Inject]
        public IClimber climber {
            get;
            set;
        }

        [Inject]
        public ResetCompanionTargetsSignal resetCompanionTargets {
            get;
            set;
        }

        [Inject]
        public IAudioService audioService {
            get;
            set;
        }

        [Inject]
        public ICurrentMove move {
            get;
            set;
        }

        [Inject]
        public ITutorial tutorial {
            get;
            set;
        }

        [Inject]
        public EnterHandleItemsSignal enterHandleItems {
            get;
            set;
        }

        [Inject]
        public IObjectives objectives {
            get;
            set;
        }

        [Inject]
        public SetCompanionCharacterAnimationSignal setCompanionCharacterAnimation {
            get;
            set;
        }

        [Inject]
        public IPassiveSkillDataPerRound_Game passiveSkillDataPer_Game {
            get;
            set;
        }

        [Inject]
        public SetBackgroundColorSignal setBackgroundColor {
            get;
            set;
        }

        [Inject]
        public IUser user {
            get;
            set;
        }

        [Inject]
        public IActivityConfig activityConfig {
            get;
            set;
        }

        [Inject]
        public ILevelList levelList {
            get;
            set;
        }

        protected void ActivatedCompanion() {

            // The idle animation is skipped only while the companion's state is "aseru".
            if (companion.currentState != "aseru") {
                setCompanionCharacterAnimation.Dispatch("idle", true);
            }

            audioService.Play(AudioId.UseCompanion, true);

            // Makes the tapped tile the origin of the current move.
            move.origin = activatedIndex;
            resetCompanionTargets.Dispatch();
            resetHint.Dispatch();

            round.createPossibleMove = true;
            round.lastActionType = LastActionType.UseCompanion;

            companion.Reset();

            // Counts this as a move without spread and clears the spreading and climbing flags.
            viralSpread.movesWithoutSpread += 1;
            viralSpread.isSpreading = false;
            climber.shouldClimb = false;

            UpdateRoundStats();

            objectives.AddSkill(skillType, 1);

            passiveSkillDataPer_Game.UpdateCompanionFlag();

            setBackgroundColor.Dispatch(new Vector4<float> { r = 1.0f, g = 1.0f, b = 1.0f, a = 1.0f });
        }

        /// <summary>
        /// Adds one companion use, adds one event skill use to the user only when the official rank
        /// is open and the level is in the event map, then files the current charged-moves count in
        /// the history and resets it to -1.
        /// </summary>
        private void UpdateRoundStats() {
            roundStats.companionUsed += 1;

            if (activityConfig.openOfficialRank && levelList.isInEventMap) {
                user.AddEventSkillTimes(activityConfig.eventMapId, 1);
            }

            roundStats.movesCompanionChargedHistory.Add(roundStats.movesCompanionCharged);

            roundStats.movesCompanionCharged = -1;
        }

        /// <summary>
        /// Virtual so a subclass can change how the next phase starts.
        /// </summary>
        protected virtual void EnterHandleItemsPhase() {
            enterHandleItems.Dispatch();
        }

        /// <summary>
        /// True when the tile's Items-layer entity has an ItemColor component.
        /// </summary>
        protected bool HasColor(int index) {
            Entity item = board.GetItemAt(LayerId.Items, index);
            bool hasColor = item.HasComponent(CId.ItemColor);

            return hasColor;
        }
    }
}
