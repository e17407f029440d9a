/*
 * Base command for companions that replace the activated item with a special. Execute checks the
 * cell, then removes and scores the current item. It lets InitSpecial set up the entity then found
 * at that index, stores it back, marks the companion activated and enters the item-handling phase.
 * Subclasses override InitSpecial, whose default makes a Color1 normal gem.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.injector.api;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class ActivatePlaceSpecialCompanion : ActivateCompanion
    {
        [Inject]
        public IItemFactory itemFactory { get; set; }

        [Inject]
        public RemoveAndScoreItemSignal removeAndScoreItem { get; set; }

        public override void Execute()
        {
            if (CanPlaceSpecial(activatedIndex))
            {
                AddSpecial(activatedIndex);
                ActivatedCompanion();
                EnterHandleItemsPhase();
            }
        }

        /// <summary>
        /// Allowed only when no entity in the cell's stack has SwapBlocking and at least one has
        /// ItemColor without Climbing. An empty stack fails.
        /// </summary>
        private bool CanPlaceSpecial(int index)
        {
            IList<Entity> items = board.GetItemsAt(index);
            var blocking = false;
            var canBeActivated = false;
            foreach (Entity item in items)
            {
                blocking |= item.HasComponent(CId.SwapBlocking);
                canBeActivated |= item.HasComponent(CId.ItemColor) && !item.HasComponent(CId.Climbing);
            }
            return !blocking && canBeActivated;
        }

        protected virtual void AddSpecial(int index)
        {
            Entity item = board.GetItemAt(LayerId.Items, index);

            removeAndScoreItem.Dispatch(item, new RemoveAndScoreItem.Options { removeView = true, spawnItem = false });

            // Read again after removal because the entity at the index once the old item is gone
            // is the one that gets initialised.
            item = board.GetItemAt(LayerId.Items, index);
            InitSpecial(item, index);
            board.SetItemAt(LayerId.Items, item, index);
        }

        protected virtual void InitSpecial(Entity item, int index)
        {
            itemFactory.InitNormalGem(item, index, ColorId.Color1);
        }
    }
}
