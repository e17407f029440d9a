/*
 * Decides whether new possible moves should be created and writes the answer to the injected
 * ReturnValue. The answer is true only while round.createPossibleMove is set, none of the listed
 * moves yields a combo of three or more items, and the two-item combos point at no more than one
 * special cell.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class CheckCreatePossibleMoves : Command
    {
        [Inject]
        public ReturnValue<bool> shouldCreatePossibleMoves { get; set; }

        [Inject]
        public List<PossibleMove> possibleMoves { get; set; }

        [Inject]
        public IRound round { get; set; }

        [Inject]
        public IBoard board { get; set; }

        public override void Execute()
        {
            var hasNormalCombo = HasNormalCombo(possibleMoves);
            var hasSeveralSpecials = HasSeveralSpecials(possibleMoves);
            shouldCreatePossibleMoves.value = round.createPossibleMove && !hasSeveralSpecials && !hasNormalCombo;
        }

        /// <summary>
        /// Stops at the first combo with more than two items; an empty move list gives false.
        /// </summary>
        private bool HasNormalCombo(List<PossibleMove> possibleMoves)
        {
            var hasCombo = false;
            for (int pmIndex = 0; pmIndex < possibleMoves.Count; pmIndex++)
            {
                var possibleMove = possibleMoves[pmIndex];
                for (int cIndex = 0; cIndex < possibleMove.resultingCombos.Count; cIndex++)
                {
                    var combo = possibleMove.resultingCombos[cIndex];
                    if (combo.items.Count > 2)
                    {
                        hasCombo = true;
                        break;
                    }
                }
                if (hasCombo) { break; }
            }
            return hasCombo;
        }

        /// <summary>
        /// Two-item combos count as special swaps. The first one fixes commonIndex, and any later
        /// one on a different cell returns true: special cells 7, 7, 12 give true at the 12, while
        /// 7, 7 give false.
        /// </summary>
        private bool HasSeveralSpecials(List<PossibleMove> possibleMoves)
        {
            var hasSeveralSpecials = false;
            int commonIndex = -1;
            for (int pmIndex = 0; pmIndex < possibleMoves.Count; pmIndex++)
            {
                var possibleMove = possibleMoves[pmIndex];
                for (int cIndex = 0; cIndex < possibleMove.resultingCombos.Count; cIndex++)
                {
                    var combo = possibleMove.resultingCombos[cIndex];
                    if (combo.items.Count == 2)
                    {
                        // The origin is the special cell if it has AlwaysSwappable; otherwise the
                        // target is taken without being checked.
                        var specialIndex = !HasSpecial(possibleMove.move.origin) ? possibleMove.move.target : possibleMove.move.origin;
                        // A value of -1 means no special cell has been recorded yet.
                        if (commonIndex < 0)
                        {
                            commonIndex = specialIndex;
                            continue;
                        }
                        if (specialIndex != commonIndex)
                        {
                            hasSeveralSpecials = true;
                            break;
                        }
                    }
                }
                if (hasSeveralSpecials) { break; }
            }
            return hasSeveralSpecials;
        }

        private bool HasSpecial(int index)
        {
            var item = board.GetItemAt(LayerId.Items, index);
            return item.HasComponent(CId.AlwaysSwappable);
        }
    }
}
