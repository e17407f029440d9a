/*
 * Turns an entity carrying a CreatingSuperGem request into a rainbow, bomb or bullet at the
 * requested board index, chosen by the matched length, or merges it with a bomb already in that
 * cell. Process recycles whichever of the two entities loses the cell and picks the kind. When the
 * cell holds a bomb, it sets mergeTypeId for TryAddMergedBomb. It then updates round stats and
 * sound, writes the item to the items layer and queues an Appear event.
 */
using Entitas;

namespace Alsanor.Hex4
{
    public class CreateSuperGemsSystem : Hex4System
    {
        [Inject]
        public IItemFactory     itemFactory { get; set; }

        [Inject]
        public IBoard     board { get; set; }

        [Inject]
        public IRound     round { get; set; }

        [Inject]
        public IRoundStats     roundStats { get; set; }

        [Inject]
        public IAudioService    audioService { get; set; }

        [Inject]
        public IObjectives  objectives { get; set; }

        [Inject]
        public IItemHelper  itemHelper { get; set; }

        [Inject]
        public InitItemSignal   initItem { get; set; }

        protected override int[] GetTypeIds()
        {
            return new int[] { CId.CreatingSuperGem };
        }

        /// <summary>
        /// Holds the kind of special being created and is read by TryAddMergedBomb. Process sets it
        /// just before each call, because the value carries over between entities.
        /// </summary>
        private ItemTypeId mergeTypeId;

        /// <summary>
        /// Re-initialises newItem at index as the merged type for mergeTypeId and the old bomb
        /// type, when BombMergeConstants has one. Otherwise it uses the old item's serialized
        /// "types" string. Both paths keep the old hitpoints, place the item on the items layer,
        /// zero its RegisterObjective amount and carry over the Companion_Skill_Add marker.
        /// </summary>
        private void TryAddMergedBomb(Entity oldItem, Entity newItem, int index, ItemTypeId oldItemTypeID)
        {
            // Process has already tagged oldItem with Recycle, but its Hitpoints and Serialization
            // components are still read here.
            Hitpoints       hitpoints = oldItem.GetComponent<Hitpoints>(CId.Hitpoints);
            string          mergedItem = BombMergeConstants.GetMergedType(mergeTypeId, oldItemTypeID);
            if (!string.IsNullOrEmpty(mergedItem))
            {
                initItem.Dispatch(newItem, mergedItem, index, new InitItemOptionsVO { hitpoints = hitpoints.amount, initFromLevelData = false });
                board.SetItemAt(LayerId.Items, newItem, index, false);
                RegisterObjective   objective = newItem.EnsureComponent<RegisterObjective>(CId.RegisterObjective);
                objective.amount = 0;
                bool isCompanion = oldItem.HasComponent(CId.Companion_Skill_Add);
                if(isCompanion)
                {
                    newItem.EnsureComponent(CId.Companion_Skill_Add);
                }
            }
            else
            {
                string          typesString = oldItem.GetComponent<Serialization>(CId.Serialization).data["types"];
                initItem.Dispatch(newItem, typesString, index, new InitItemOptionsVO { hitpoints = hitpoints.amount, initFromLevelData = false });
                board.SetItemAt(LayerId.Items, newItem, index, false);
                RegisterObjective   objective = newItem.EnsureComponent<RegisterObjective>(CId.RegisterObjective);
                objective.amount = 0;
                bool isCompanion = oldItem.HasComponent(CId.Companion_Skill_Add);
                if(isCompanion)
                {
                    newItem.EnsureComponent(CId.Companion_Skill_Add);
                }
            }          
        }

        protected override void Process(Entity item)
        {
            // The merge map is set up on every call, before IsBomb or TryAddMergedBomb look
            // anything up.
            BombMergeConstants.InitMergeMap();

            // The request component is removed up front, so the entity is not handled again for
            // this request on either branch.
            CreatingSuperGem    superGem = item.RemoveComponent<CreatingSuperGem>(CId.CreatingSuperGem);
            int                 count = superGem.count;
            int                 index = superGem.index;
            Entity              oldItem = board.GetItemAt(LayerId.Items, index);
            // On a blocked cell nothing is created, and the requesting entity is recycled unless
            // it is already the item at that index.
            if (itemHelper.IsBlocked(index)) {
                if(oldItem != item)
                {
                    item.AddComponent(CId.Recycle);
                }
            } else {
                // Otherwise the old occupant gives way; when it is the same entity, it is reused
                // in place.
                if(oldItem != item)
                {
                    oldItem.AddComponent(CId.Recycle);
                }

                // Checks run from rainbow down to bullet, so the first length the count reaches
                // wins. For example, with a rainbow length of 5 and a bomb length of 4, a count of
                // 4 makes a bomb. A count below every length leaves the item unchanged, but it is
                // still placed.
                if (count >= round.GetSpecialLength(ItemTypeId.Rainbow))
                {
                    ItemType oldItemType = oldItem.GetComponent<ItemType>(CId.ItemType);
                    // A bomb already in the cell is merged with the new kind instead of being
                    // replaced; stats and sound count it as a creation either way.
                    if (oldItemType != null && BombMergeConstants.IsBomb(oldItemType.id)) {
                        mergeTypeId = ItemTypeId.Rainbow;
                        TryAddMergedBomb(oldItem, item, index, oldItemType.id);
                    } else {
                        itemFactory.InitRainbow(item, index);
                    }
                    roundStats.rainbowsCreated += 1;
                    audioService.Play(AudioId.CreateRainbow, true);
                }
                else if (count >= round.GetSpecialLength(ItemTypeId.Bomb))
                {
                    ItemType oldItemType = oldItem.GetComponent<ItemType>(CId.ItemType);
                    if (oldItemType != null && BombMergeConstants.IsBomb(oldItemType.id)) {
                        mergeTypeId = ItemTypeId.Bomb;
                        TryAddMergedBomb(oldItem, item, index, oldItemType.id);
                    } else {
                        itemFactory.InitBomb(item, index);
                    }
                    roundStats.bombsCreated += 1;
                    audioService.Play(AudioId.CreateBomb, true);
                }
                else if (count >= round.GetSpecialLength(ItemTypeId.Bullet))
                {
                    ItemType oldItemType = oldItem.GetComponent<ItemType>(CId.ItemType);
                    if (oldItemType != null && BombMergeConstants.IsBomb(oldItemType.id)) {
                        mergeTypeId = ItemTypeId.Bullet;
                        TryAddMergedBomb(oldItem, item, index, oldItemType.id);
                    } else {
                        itemFactory.InitBullet(item, index);
                    }
                    roundStats.bulletsCreated += 1;
                    audioService.Play(AudioId.CreateBullet, true);
                }

                // Runs for every unblocked request, including the merge path that already placed
                // the item and counts below every special length.
                board.SetItemAt(LayerId.Items, item, index, false);

                ItemEvents  itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                ItemEvents.Event    appearEvent = new ItemEvents.Event{id=ItemEventId.Appear};
                itemEvents.events.Add(appearEvent);
            }
        }
    }
}
