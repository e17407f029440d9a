/*
 * Activates every bomb on the board at once: each Items-layer entity with CanExploding that also
 * has a BoardPosition gets the Activated component.
 */
namespace Alsanor.Hex4
{
    using UnityEngine;

    public class BoostActivateAllBobmCompanion : strange.extensions.command.impl.Command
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

            var banBombs = board.FindItemsWithComponent(LayerId.Items, CId.CanExploding);

            foreach (var item in banBombs) {
                var pos = item.GetComponent<BoardPosition>(CId.BoardPosition);

                // Only placed entities are activated; those with no BoardPosition are skipped.
                if (pos != null) {
                    item.AddComponent<Activated>(CId.Activated);
                }
            }
        }
    }
}
