using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    // When the board waits for the player's move: picks a move that makes a combo and has the gems that make
    // it play their hint animation, should the player wait that long. ResetHint stops it.
    public class PrepareHint : Command
    {
        // seconds the player may think before the hint shows
        private const float HINT_DELAY = 5f;

        [Inject] public IHint hint { get; set; }
        [Inject] public IBoard board { get; set; }
        [Inject] public FindPossibleMovesSignal findPossibleMoves { get; set; }
        [Inject] public ResetHintSignal resetHint { get; set; }

        public override void Execute()
        {
            resetHint.Dispatch();

            var possibleMoves = new List<PossibleMove>();
            findPossibleMoves.Dispatch(possibleMoves, board.allIndices, false);
            if (possibleMoves.Count == 0)
            {
                return;
            }

            foreach (var index in GetHintedIndices(possibleMoves[0]))
            {
                var item = board.GetItemAt(LayerId.Items, index);
                var itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                itemEvents.events.Add(new ItemEvents.Event { id = ItemEventId.Hint, delay = HINT_DELAY });
                hint.hintedItems.Add(item);
            }
        }

        // The cells of the gems that make the move's combos, where they stand before the swap.
        private IList<int> GetHintedIndices(PossibleMove possibleMove)
        {
            var origin = possibleMove.move.origin;
            var target = possibleMove.move.target;
            var indices = new List<int>();

            foreach (var combo in possibleMove.resultingCombos)
            {
                foreach (var comboIndex in combo.items)
                {
                    var index = comboIndex == origin ? target : (comboIndex == target ? origin : comboIndex);
                    if (!indices.Contains(index))
                    {
                        indices.Add(index);
                    }
                }
            }
            return indices;
        }
    }
}
