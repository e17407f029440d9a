namespace Alsanor.Hex4
{
    // A boost that dissolves every item of one type on the board, whatever its hitpoints.
    public abstract class BoostDissolveCompanion : strange.extensions.command.impl.Command
    {
        [Inject]
        public IItemHelper itemHelper {
            get;
            set;
        }

        [Inject]
        public HitItemSignal hitItem {
            get;
            set;
        }

        protected abstract ItemTypeId dissolvedType {
            get;
        }

        /// <summary>
        /// Unlike the other boosts, this reads no tapped cell and activates no companion; it only
        /// hits.
        /// </summary>
        public override void Execute() {
            foreach (var item in itemHelper.GetItems(dissolvedType)) {
                hitItem.Dispatch(item, true);
            }
        }
    }
}
