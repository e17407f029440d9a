/*
 * Grows a viral item into one neighbor per run. Cells are scanned in random order, and the first
 * viral item with an infectable, unblocked neighbor, itself chosen at random, spreads. A copy is
 * created on the viral cell and slid onto the neighbor, the neighbor item is removed without
 * scoring, and the round's viral winning count rises by one. The resulting-board phase is entered
 * whether or not anything spread.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class HandleViralSpreading : Command
    {
        [Inject] public IViralSpread viralSpread { get; set; }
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
            // Cleared first, so the spreading flag is off even when nothing spreads.
            viralSpread.isSpreading = false;

            var allIndices = new List<int>(board.allIndices);
            allIndices.Shuffle();
            bool found = false;
            // found ends both loops, so at most one spread happens per execution.
            for(int i = 0, count = allIndices.Count; i < count && !found; ++i)
            {
                var viralIndex = allIndices[i];
                var viralEntity = board.GetItemAt(LayerId.Items, viralIndex);

                if(viralEntity.HasComponent(CId.Viral))
                {
                    var neighbors = board.GetNeighborIndices(viralIndex);

                    neighbors.Shuffle();

                    for(int j = 0, count2 = neighbors.Count; j < count2 && !found; ++j)
                    {
                        var neighborIndex = neighbors[j];
                        var neighborEntity = board.GetItemAt(LayerId.Items, neighborIndex);

                        if(neighborEntity.HasComponent(CId.Infectable) && !itemHelper.IsBlocked(neighborIndex)) // neighbor is infectable
                        {
                            var item = itemCache.CreateEntity();
                            itemFactory.InitViralItem(item, viralIndex);
							neighborEntity.AddComponent(CId.PreventScoring);
                            // The neighbor is destroyed after the same time the copy takes to
                            // arrive, 0.7 seconds of delay plus twice snapInDuration: with a
                            // snapInDuration of 0.2 that is 1.1 seconds.
                            neighborEntity.EnsureComponent<Delay>(CId.DelayDestroy).delay = settings.snapInDuration * 2f + 0.7f;
							removeAndScore.Dispatch(neighborEntity,
								new RemoveAndScoreItem.Options{removeView = true, spawnItem = false});

                            // The neighbor gets a Remove event and the source viral item gets a
                            // Copy event for their views.
                            AddItemEvent(neighborEntity);
                            AddCopyItemEvent(viralEntity);

                            // move to neighborIndex
                            var moveItemTo = new MoveTime();
                            moveItemTo.duration = settings.snapInDuration * 2f;
                            moveItemTo.delay = 0.7f;
                            delayMoveItemTo.Dispatch(item, neighborIndex, moveItemTo, false);
                            audioService.Play(AudioId.GrowCheese, true);
                            found = true;

                            round.AddToWinningCondition(ItemTypeId.Viral, 1);
                        }
                    }
                }
            }

            phases.Enter(PhaseType.RenderResultingBoard);
        }

        void AddItemEvent(Entity item)
        {
            var events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            var removeEvent = new ItemEvents.Event {
                id = ItemEventId.Remove,
            };
            events.events.Add(removeEvent);
        }


        void AddCopyItemEvent(Entity item)
        {
            var events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            var copyEvent = new ItemEvents.Event {
                id = ItemEventId.Copy
            };
            events.events.Add(copyEvent);
        }
    }
}
