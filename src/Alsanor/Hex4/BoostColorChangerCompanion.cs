/*
 * Turns every gem of the tapped gem's color into the companion's current color and marks those
 * views for update. Then it has the companion pick its next color. A refusal returns before the
 * companion is marked activated.
 */
namespace Alsanor.Hex4
{
    using Entitas;

    // The color changer boost: every gem of the tapped gem's color takes the companion's current color, and the
    // companion chooses its next one.
    public class BoostColorChangerCompanion : BoostActivateCompanion
    {
        [Inject]
        public SetNewCompanionColorSignal setNewCompanionColor {
            get;
            set;
        }

        [Inject]
        public IItemHelper itemHelper {
            get;
            set;
        }

        public override void Execute() {
            if (!HasColor(activatedIndex)) {
                return;
            }

            Entity target = board.GetItemAt(LayerId.Items, activatedIndex);
            ItemColor targetColor = target.GetComponent<ItemColor>(CId.ItemColor);
            ColorId colorToReplace = targetColor.id;

            // Tapping a gem that already has the companion's color does nothing and leaves the
            // boost unused.
            if (colorToReplace == companion.currentColor) {
                return;
            }

            for (int index = 0; index < board.count; index++) {
                if (itemHelper.IsStopDestroying(index) || itemHelper.IsNoChangeColor(index)) {
                    continue;
                }

                Entity item = board.GetItemAt(LayerId.Items, index);
                ItemColor color = item.GetComponent<ItemColor>(CId.ItemColor);

                if (color != null && color.id == colorToReplace) {
                    color.id = companion.currentColor;
                    item.EnsureComponent(CId.UpdateViewColor);
                }
            }

            targetColor.id = companion.currentColor;
            target.EnsureComponent(CId.UpdateViewColor);

            // The companion picks its next color only after all these gems have taken the current
            // one.
            setNewCompanionColor.Dispatch();

            ActivatedCompanion();
            EnterHandleItemsPhase();
        }
    }
}
