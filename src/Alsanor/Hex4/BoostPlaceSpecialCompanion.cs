/*
 * Replaces the tapped item with a special item. Execute checks CanPlaceSpecial, then AddSpecial
 * reinitialises the Items-layer entity through InitSpecial and writes it back, followed by the
 * shared wrap-up and item-handling phase. Subclasses override InitSpecial to choose the special.
 */
namespace Alsanor.Hex4
{
    public class BoostPlaceSpecialCompanion : BoostActivateCompanion
    {
        [Inject]
        public IItemFactory itemFactory {
            get;
            set;
        }

        [Inject]
        public RemoveAndScoreItemSignal removeAndScoreItem {
            get;
            set;
        }

        public override void Execute() {

            if (CanPlaceSpecial(activatedIndex)) {
                AddSpecial(activatedIndex);
                ActivatedCompanion();
                EnterHandleItemsPhase();
            }
        }

        /// <summary>
        /// Accepts a tile with no SwapBlocking entity and at least one colored entity that is
        /// neither Climbing nor NoChangeColor.
        /// </summary>
        protected virtual bool CanPlaceSpecial(int index) {
            var items = board.GetItemsAt(index);
            var swapBlocking = false;
            var colored = false;

            foreach (var item in items) {
                swapBlocking |= item.HasComponent(CId.SwapBlocking);
                colored |= item.HasComponent(CId.ItemColor) && !(item.HasComponent(CId.Climbing) || item.HasComponent(CId.NoChangeColor));
            }

            return !swapBlocking && colored;
        }

        protected virtual void AddSpecial(int index) {
            var item = board.GetItemAt(LayerId.Items, index);
            InitSpecial(item, index);
            board.SetItemAt(LayerId.Items, item, index, false);
        }

        /// <summary>
        /// By default, makes a plain Color1 gem.
        /// </summary>
        protected virtual void InitSpecial(Entitas.Entity item, int index) {
            itemFactory.InitNormalGem(item, index, ColorId.Color1);
        }
    }
}
