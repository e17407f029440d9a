/*
 * Takes the tapped item's color and lets SolveColorsSignal's listeners change it and fill the
 * affected indices. It then excludes that color from the round, sets the companion's remaining
 * moves, and marks the companion running.
 */
namespace Alsanor.Hex4
{
    using Entitas;
    using System.Collections.Generic;
    using Alsanor.Hex4;

    public class BoostActivateColorLimiterCompanion : BoostActivateCompanion
    {
        [Inject]
        public SolveColorsSignal solveColors {
            get;
            set;
        }

        [Inject]
        public ISettings settings {
            get;
            set;
        }

        [Inject]
        public ShowLightningBoltEffectSignal showLightningBoltEffectSignal {
            get;
            set;
        }

        public override void Execute() {

            if (HasColor(activatedIndex)) {
                Entity colorItem = board.GetItemAt(LayerId.Items, activatedIndex);
                ColorId color = colorItem.GetComponent<ItemColor>(CId.ItemColor).id;
                List<int> affectedIndices = new List<int>();
                ReturnValue<ColorId> modification = new ReturnValue<ColorId>() { value = color };

                // The ReturnValue wrapper lets a listener swap the color; the possibly changed
                // value is used from here on.
                solveColors.Dispatch(modification, affectedIndices);
                color = modification.value;

                // For example, a setting of 3 leaves 2 remaining moves.
                companion.remainingMoves = settings.colorLimiterCompanionMovesActive - 1;
                round.AddExcludesColor(color);
                companion.currentColor = color;

                showLightningBoltEffectSignal.Dispatch(ItemEventId.ElectricBolt, colorItem, affectedIndices, color);

                ActivatedCompanion();
                EnterHandleItemsPhase();
                // Set after the phase change is dispatched.
                companion.state = CompanionState.Running;
            }
        }
    }
}
