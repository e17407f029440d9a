/*
 * Moves spider factories across net covers. It collects, in random order, the cells whose cover is
 * a spider factory and which do not stop destroying, then lets each spider try its neighbors in
 * random order and move at most once. A spider either moves onto an unblocked infectable cell by
 * creating a new net cover there, or onto a neighbor already under a net by taking over that
 * cover. The factory and NetFactory type pass to the new cover, the old cover stays a plain Net,
 * and the views render in a later phase.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    public class HandleSpiderSpreading : Command
    {
        [Inject] public IItemFactory itemFactory { get; set; }
        [Inject] public IGamePhases phases { get; set; }
        [Inject] public IBoard board { get; set; }
        [Inject] public IAudioService audioService { get; set; }
        [Inject] public DelayMoveItemToSignal delayMoveItemTo { get; set; }
        [Inject] public ISettings settings { get; set; }
        [Inject] public IEntityCache itemCache { get; set; }
        [Inject] public RemoveAndScoreItemSignal removeAndScore { get; set; }
        [Inject] public IItemHelper itemHelper { get; set; }
        [Inject] public IRound round { get; set; }

        public override void Execute()
        {
            var allIndices = new List<int>(board.allIndices);
            allIndices.Shuffle();
            var spiders = new List<int>();
            for(int i = 0, count = allIndices.Count; i < count; ++i)
            {
                var index = allIndices[i];
                var coverEntity = board.GetItemAt(LayerId.Covers, index);

                if(coverEntity.HasComponent(CId.Factory) && !itemHelper.IsStopDestroying(index))
                {
                    var factoryType = coverEntity.GetComponent<FactoryType>(CId.Factory);
                    if(factoryType.type == FactoryType.SPIDER)
                    {
                        spiders.Add(index);
                    }
                }
            }
            spiders.Shuffle();
            for(int i = 0; i < spiders.Count; i++)
            {
                var spiderIndex = spiders[i];
                var coverEntity = board.GetItemAt(LayerId.Covers, spiderIndex);

                var neighbors = board.GetNeighborIndices(spiderIndex);
                neighbors.Shuffle();
                for(int j = 0, count = neighbors.Count; j < count; ++j)
                {
                    var neighborIndex = neighbors[j];
                    // Cells where a spider started this pass are skipped, even if that spider has
                    // already moved away, so spiders never move onto each other's starting cells.
                    if(spiders.Contains(neighborIndex))
                    {
                        continue;
                    }
                    var itemEntity = board.GetItemAt(LayerId.Items, neighborIndex);
                    if(itemEntity.HasComponent(CId.Infectable) && !itemHelper.IsBlocked(neighborIndex))
                    {
                        // The new cover is built at the spider's own cell and then slid to the
                        // neighbor, starting 0.7 seconds later and taking twice snapInDuration;
                        // its view is added only after a one-second timeLeft instead of at once.
                        var item = itemCache.CreateEntity();

                        itemFactory.InitNetCover(item, spiderIndex, false, 1, string.Empty);

                        var spreaderHandOverView = coverEntity.AddComponent<HandOverSubView>(CId.HandOverView);
                        spreaderHandOverView.handOverTarget = item;
                        var factoryType = coverEntity.RemoveComponent<FactoryType>(CId.Factory);
                        item.AddComponent<FactoryType>(CId.Factory).type = factoryType.type;
                        item.GetComponent<ItemType>(CId.ItemType).id = ItemTypeId.NetFactory;
                        coverEntity.GetComponent<ItemType>(CId.ItemType).id = ItemTypeId.Net;

                        var moveItemTo = new MoveTime();
                        moveItemTo.duration = settings.snapInDuration * 2f;
                        moveItemTo.delay = 0.7f;
                        delayMoveItemTo.Dispatch(item, neighborIndex, moveItemTo, false);
                        item.PreventComponent(CId.AddItemView);
                        var delayedView = item.AddComponent<DelayedAddItemView>(CId.DelayedAddItemView);
                        delayedView.timeLeft = 1f;

                        AddSpiderMoveEvent(coverEntity, spiderIndex, neighborIndex);
                        var itemHitpoints = item.GetComponent<Hitpoints>(CId.Hitpoints);
                        // Reports the new cover's hitpoints with a start value of 1.
                        AddHitpoitsItemEvent(item, itemHitpoints, 1);
                        break;
                    }
                    else if(itemEntity.HasComponent(CId.Infectable) && !IsBlocked(neighborIndex))
                    {
                        var item = board.GetItemAt(LayerId.Covers, neighborIndex);

                        var factoryType = coverEntity.RemoveComponent<FactoryType>(CId.Factory);
                        coverEntity.GetComponent<ItemType>(CId.ItemType).id = ItemTypeId.Net;
                        item.AddComponent<FactoryType>(CId.Factory).type = factoryType.type;
                        var handOverView = coverEntity.AddComponent<HandOverSubView>(CId.HandOverView);
                        handOverView.handOverTarget = item;
                        item.GetComponent<ItemType>(CId.ItemType).id = ItemTypeId.NetFactory;
                        var hitpoints = item.GetComponent<Hitpoints>(CId.Hitpoints);
                        // The existing net gains one hitpoint, up to 5. At 5 the factory still
                        // passes to it, but no hitpoint or move event is queued. Example: 4
                        // becomes 5 with both events, while 5 stays 5 silently.
                        if(hitpoints.amount < 5)
                        {
                            hitpoints.amount += 1;
                            AddHitpoitsItemEvent(item, hitpoints, hitpoints.amount);
                            AddSpiderMoveEvent(coverEntity, spiderIndex, neighborIndex);
                        }
                        break;
                    }
                }
            }
            phases.Enter(PhaseType.RenderSpiderViews);
        }

        /// <summary>
        /// Queues a HitpointsChanged event carrying the start value and the current amount; in the
        /// net branch both are the new amount.
        /// </summary>
        void AddHitpoitsItemEvent(Entity item, Hitpoints hitpoints, int hitpointsStart)
        {
            var events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event hitpointsEvent = new ItemEvents.Event {
                id = ItemEventId.HitpointsChanged
            };
            hitpointsEvent.options["hitpointsStart"] = hitpointsStart;
            hitpointsEvent.options["hitpoints"] = hitpoints.amount;
            hitpointsEvent.AddBaseDelay(item);
            events.events.Add(hitpointsEvent);
        }

        void AddSpiderMoveEvent(Entity item, int start, int target)
        {
            var events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event moveEvent = new ItemEvents.Event {
                id = ItemEventId.Spider_Move
            };
            // An offset from the start cell to the target cell in screen space, not an absolute
            // position.
            moveEvent.options["targetPosition"] = board.GetScreenPos(target) - board.GetScreenPos(start);
            moveEvent.options["targetView"] = null;
            moveEvent.AddBaseDelay(item);
            events.events.Add(moveEvent);        
        }

        //be keen about overlayers net covers and other blocking items for spider growth
        bool IsBlocked(int neighborIndex)
        {
            // Returns false only when itemHelper reports the cell blocked and its cover has type
            // Net; an unblocked cell returns true, so !IsBlocked means blocked by a net.
            var blocked = itemHelper.IsBlocked(neighborIndex);
            if(blocked)
            {
                var neighborCoverEntity = board.GetItemAt(LayerId.Covers, neighborIndex);
                var non = neighborCoverEntity.GetComponent<ItemType>(CId.ItemType);
                if((non != null && non.id == ItemTypeId.Net))
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Signal for a move that starts after a delay: the entity, the target cell, the timing and a
    /// bool.
    /// </summary>
    public class DelayMoveItemToSignal : strange.extensions.signal.impl.Signal<Entity, int, IMoveTime, bool>
    {
    }

}
