/*
 * Recolors the whole board at once. Each cell that is neither stop-destroying nor no-change-color,
 * and whose item has an ItemColor, gets a random round color and a view update. Then the companion
 * is marked activated and the items phase is entered.
 */
namespace Alsanor.Hex4
{
    using Entitas;

    // The change-all-colors boost: every gem whose color may change takes a new color of the round at random.
    public class BoostChangeAllColorCompanion : BoostActivateCompanion
    {
        [Inject]
        public IItemHelper itemHelper {
            get;
            set;
        }

        public override void Execute() {
            for (int index = 0; index < board.count; index++) {
                if (itemHelper.IsStopDestroying(index) || itemHelper.IsNoChangeColor(index)) {
                    continue;
                }

                Entity item = board.GetItemAt(LayerId.Items, index);
                ItemColor color = item.GetComponent<ItemColor>(CId.ItemColor);

                if (color != null) {
                    color.id = round.GetRandomColor(false);
                    item.EnsureComponent(CId.UpdateViewColor);
                }
            }

            ActivatedCompanion();
            EnterHandleItemsPhase();
        }
    }
}
