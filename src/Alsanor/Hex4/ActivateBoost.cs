/*
 * Base command for starting a boost. Execute clears the hint, unmarks the tile the current move
 * started from and enters the ActivatingBoost phase; subclasses then pick tiles through
 * SetBoostSelection.
 */
namespace Alsanor.Hex4
{
    public abstract class ActivateBoost : strange.extensions.command.impl.Command
    {

        [Inject]
        public IBoost boost {
            get;
            set;
        }

        [Inject]
        public IGamePhases phases {
            get;
            set;
        }

        [Inject]
        public SetSelectionSignal setSelection {
            get;
            set;
        }

        [Inject]
        public ResetHintSignal resetHint {
            get;
            set;
        }

        [Inject]
        public ICurrentMove move {
            get;
            set;
        }

        [Inject]
        public IUser user {
            get;
            set;
        }

        [Inject]
        public UpdateBoostsUISignal updateBoostUI {
            get;
            set;
        }

        public override void Execute() {
            resetHint.Dispatch();
            setSelection.Dispatch(move.origin, false);
            phases.Enter(PhaseType.ActivatingBoost);
        }

        /// <summary>
        /// Adds the index to the boost's inputs and marks that tile selected; each call adds one
        /// more input.
        /// </summary>
        protected void SetBoostSelection(int index) {
            boost.AddInput(index);
            setSelection.Dispatch(index, true);
        }
    }
}
