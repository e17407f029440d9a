/*
 * Base command for companion effects launched as a boost on the tapped tile in activatedIndex.
 * Subclasses run their effect, then ActivatedCompanion and EnterHandleItemsPhase. Unlike
 * ActivateCompanion, the wrap-up records the action as UseBoost and leaves the companion, its
 * targets and the round stats untouched.
 */
namespace Alsanor.Hex4
{
    using Entitas;
    using Alsanor.Utils.Math;

    public abstract class BoostActivateCompanion : strange.extensions.command.impl.Command
    {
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

        /// <summary>
        /// Plays the companion sound, asks the round for a new possible move, clears the hint,
        /// counts a move without viral spread and clears the spreading and climbing flags.
        /// </summary>
        protected void ActivatedCompanion() {

            audioService.Play(AudioId.UseCompanion, true);

            round.createPossibleMove = true;
            round.lastActionType = LastActionType.UseBoost;

            resetHint.Dispatch();

            viralSpread.movesWithoutSpread += 1;
            viralSpread.isSpreading = false;
            climber.shouldClimb = false;

        }

        /// <summary>
        /// Virtual so a subclass can change how the next phase starts.
        /// </summary>
        protected virtual void EnterHandleItemsPhase() {
            enterHandleItems.Dispatch();
        }

        /// <summary>
        /// True when the tile's Items-layer entity has ItemColor.
        /// </summary>
        protected bool HasColor(int index) {
            Entity item = board.GetItemAt(LayerId.Items, index);
            bool hasColor = item.HasComponent(CId.ItemColor);

            return hasColor;
        }

        /// <summary>
        /// Counts one item of the entity's type toward the objectives, and one of its color when it
        /// has ItemColor; expects an ItemType component.
        /// </summary>
        protected void AddToObjective(Entitas.Entity item) {
            var itemType = item.GetComponent<ItemType>(CId.ItemType);
            objectives.AddType(itemType.id, 1);

            if (item.HasComponent(CId.ItemColor)) {
                var itemColor = item.GetComponent<ItemColor>(CId.ItemColor);
                objectives.AddColor(itemColor.id, 1);
            }
        }
    }
}
