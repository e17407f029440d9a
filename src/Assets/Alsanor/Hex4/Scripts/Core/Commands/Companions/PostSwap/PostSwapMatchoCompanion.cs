/*
 * After a swap, for a Running or Activated companion, checks the move's target and then its origin
 * for a combo; other states return at once. With a combo, an Activated companion is activated
 * again on that cell. SolveColors then processes that cell's color, and one remaining move is
 * used. Without a combo, an Activated companion falls back to Ready and the UI is refreshed.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.injector.api;

namespace Alsanor.Hex4
{
    class PostSwapMatchoCompanion : PostSwapCompanion
    {
        [Inject]
        public ICurrentMove move { get; set; }

        [Inject]
        public FindCombosSignal findCombos { get; set; }

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public SolveColorsSignal solveColors { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public ActivateCompanionSignal activateCompanion { get; set; }

        [Inject]
        public UpdateGameUISignal updateGameUI { get; set; }

        public override void Execute()
        {
            if (companion.state != CompanionState.Running && companion.state != CompanionState.Activated)
            {
                return;
            }

            // The target takes precedence when both cells form combos; -1 means neither does.
            var comboIndex = HasCombo(move.target) ? move.target : (HasCombo(move.origin) ? move.origin : -1);

            if (comboIndex > -1)
            {
                if (companion.state == CompanionState.Activated)
                {
                    activateCompanion.Dispatch(comboIndex);
                }

                Entity targetItem = board.GetItemAt(LayerId.Items, comboIndex);
                ColorId affectedColor = targetItem.GetComponent<ItemColor>(CId.ItemColor).id;

                var indices = new List<int>();
                var result = new ReturnValue<ColorId> { value = affectedColor };
                solveColors.Dispatch(result, indices);

                DecreaseRemainingMoves();
            }
            else if (companion.state == CompanionState.Activated)
            {
                companion.state = CompanionState.Ready;
                updateGameUI.Dispatch();
            }
        }

        /// <summary>
        /// Runs the combo finder on this single index with its flag false, using fresh lists on
        /// each call, and reports whether any combo came back.
        /// </summary>
        private bool HasCombo(int index)
        {
            var combos = new List<Combo>();
            var indices = new List<int> { index };

            findCombos.Dispatch(combos, indices, false);

            return combos.Count > 0;
        }
    }
}
