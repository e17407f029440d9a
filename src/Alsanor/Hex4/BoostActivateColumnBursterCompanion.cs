/*
 * Clears the tapped column and the columns on either side of it. Each column in range has every
 * cell hit as collateral and gets a burster effect entity at the tapped row. The collected indices
 * then drive a delayed animation and a boss hit whose damage equals their count. Nothing happens
 * unless CanPutBurster accepts the tapped tile.
 */
namespace Alsanor.Hex4
{
    using System.Collections.Generic;
    using UnityEngine;

    public class BoostActivateColumnBursterCompanion : BoostActivateCompanion
    {
        [Inject]
        public HitCollateralSignal hitCollateral {
            get;
            set;
        }

        [Inject]
        public IAnimationHelper animationHelper {
            get;
            set;
        }

        [Inject]
        public ISettings settings {
            get;
            set;
        }

        [Inject]
        public IItemFactory itemFactor {
            get;
            set;
        }

        [Inject]
        public IEntityCache repo {
            get;
            set;
        }

        [Inject]
        public HitBossSignal hitBoss {
            get;
            set;
        }

        public override void Execute() {

            if (CanPutBurster(activatedIndex)) {
                var col = board.GetGridX(activatedIndex);
                var row = board.GetGridY(activatedIndex);
                var affectedIndices = new List<int>();

                // DissolveRow clears column x and skips columns off the board. For example,
                // tapping column 0 clears columns 0 and 1, which on a 10-row board gives 20
                // indices and 20 boss damage.
                DissolveRow(col, row, affectedIndices);
                DissolveRow((col - 1), row, affectedIndices);
                DissolveRow((col + 1), row, affectedIndices);

                animationHelper.AddDelayedAnimation(activatedIndex, affectedIndices, settings.bulletAnimationDelay, 0f);
                hitBoss.Dispatch(affectedIndices, affectedIndices.Count, true);

                ActivatedCompanion();
                EnterHandleItemsPhase();
            }
        }

        /// <summary>
        /// Adds each cell of column x to affectedIndices and dispatches a collateral hit on it,
        /// then creates an effect entity at (x, y) whose Activated event runs north and ends itself
        /// after running.
        /// </summary>
        private void DissolveRow(int x, int y, List<int> affectedIndices) {
            if (x < 0 || x >= board.width) {
                return;
            }

            for (int row = 0; row < board.height; row++) {
                int index = board.GetIndex(x, row);
                affectedIndices.Add(index);
                hitCollateral.Dispatch(index, false);
            }

            var burstIndex = board.GetIndex(x, y);
            Entitas.Entity burstEffectEntity = repo.CreateEntity();
            itemFactor.InitColumnBursterEffect(burstEffectEntity, burstIndex);

            var columnBursterEvents = burstEffectEntity.EnsureComponent<ItemEvents>(CId.ItemEvents);
            var ev = new ItemEvents.Event { id = ItemEventId.Activated };
            ev.options["directions"] = new[] { BoardNeighbors.NORTH };
            ev.options["terminateAfterRunning"] = true;
            ev.delay = 0f;
            columnBursterEvents.events.Add(ev);
        }

        /// <summary>
        /// True when no entity at the tile has SwapBlocking and at least one has ItemColor without
        /// Climbing or NoChangeColor; this is the same rule as
        /// BoostPlaceSpecialCompanion.CanPlaceSpecial.
        /// </summary>
        private bool CanPutBurster(int index) {
            var items = board.GetItemsAt(index);
            bool swapBlocking = false;
            bool colored = false;

            foreach (var item in items) {
                swapBlocking |= item.HasComponent(CId.SwapBlocking);
                colored |= item.HasComponent(CId.ItemColor) && !(item.HasComponent(CId.Climbing) || item.HasComponent(CId.NoChangeColor));
            }

            return !swapBlocking && colored;
        }
    }

}
