/*
 * Fires every cannon on the board: for each Items-layer entity with CannonShooting that has a
 * BoardPosition, all layers at its tile are hit with false as the flag.
 */
namespace Alsanor.Hex4
{
    using UnityEngine;

    public class BoostActivateCannonCompanion : strange.extensions.command.impl.Command
    {
        [Inject]
        public IBoard board {
            get;
            set;
        }

        [Inject]
        public HitAllLayersSignal hitAllLayers {
            get;
            set;
        }

        public override void Execute() {

            var cannons = board.FindItemsWithComponent(LayerId.Items, CId.CannonShooting);

            foreach (var item in cannons) {
                var pos = item.GetComponent<BoardPosition>(CId.BoardPosition);

                if (pos != null) {
                    hitAllLayers.Dispatch(pos.index, false);
                }
            }
        }
    }
}
