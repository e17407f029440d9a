/*
 * Excludes one color from the round for a limited number of moves, starting from the activated
 * item's color. SolveColors can replace that color through the shared ReturnValue and fills the
 * indices shown in the lightning effect. The final color is kept on the companion so the move-end
 * handler can lift the exclusion when remainingMoves reaches zero.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.injector.api;

namespace Alsanor.Hex4
{
    public class ActivateColorLimiterCompanion : ActivateCompanion
    {
        [Inject]
        public SolveColorsSignal solveColors { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public ShowLightningBoltEffectSignal showLightningBoltEffectSignal { get; set; }

        public override void Execute()
        {
            if (HasColor(activatedIndex))
            {
                skillType = CompanionTypeId.ColorLimiter;

                Entity target = board.GetItemAt(LayerId.Items, activatedIndex);
                ColorId affectedColor = target.GetComponent<ItemColor>(CId.ItemColor).id;

                var indices = new List<int>();
                var result = new ReturnValue<ColorId> { value = affectedColor };
                solveColors.Dispatch(result, indices);

                // Read back after the dispatch because solveColors receives the holder and may
                // change its value.
                affectedColor = result.value;

                companion.remainingMoves = settings.colorLimiterCompanionMovesActive - 1;      //remaining moves should be the number of possible swaps while the colors are disabled 1 is not possible
                round.AddExcludesColor(affectedColor);
                companion.currentColor = affectedColor;
                showLightningBoltEffectSignal.Dispatch(ItemEventId.ElectricBolt, target, indices, affectedColor);

                ActivatedCompanion();
                EnterHandleItemsPhase();

                // Set last, so Running is the state in effect after ActivatedCompanion and the
                // phase change.
                companion.state = CompanionState.Running;
            }
        }
    }
}
