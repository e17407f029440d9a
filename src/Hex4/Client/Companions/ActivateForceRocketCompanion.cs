/*
 * Fires a skill-set number of rocket hits at board cells chosen to advance the level's goals.
 * Execute checks the activated cell, puts a new boost entity on companion.item and runs
 * ProcessBoost. ProcessBoost fills two field lists: _hitableIndices with cells for unmet color and
 * type goals and for treasure boxes, and _lowPriorityHitableIndices with fallbacks.
 * Stop-destroying and wheel cells are then dropped from both lists. HitItems tops the main list up
 * from the fallbacks, then all colored gems, then any item with hitpoints; it trims the list to
 * the hit count, dispatches the hits and queues staggered animation events before the
 * boost-animation phase begins.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.signal.impl;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using Alsanor.Foundation.Json;

using Alsanor.Utils;


using UnityEngine;
using Entitas;

namespace Alsanor.Hex4
{   
    public class ActivateForceRocketCompanion : ActivateCompanion
    {
        /// <summary>
        /// The [Inject] properties are filled by the StrangeIoC injector before Execute runs; the
        /// two hit signals are dispatched from HitItems.
        /// </summary>
        [Inject]
        public IItemFactory itemFactory {get;set;}

        [Inject]
        public RemoveAndScoreItemSignal removeAndScoreItem {get;set;}

        [Inject]
        public IGamePhases gamePhases {get;set;}

        [Inject]
        public ILevel level {get;set;}

        [Inject]
        public IItemHelper itemHelper {get;set;}

        [Inject]
        public HitAllLayersSignal hitAllLayers { get; set; }

        [Inject]
        public ISkillDic skillDic { get; set; }

        [Inject]
        public HitBossSignal hitBoss { get; set; }

        // the indices of the items, which are hit,
        // but are not sure to be added to the list yet.
        // ex. in the beginning of "ProcessBoost",
        // we collect the objectives from the board.
        // It's possible the objective is stop destroying
        // or it's the wheel, which will move.
        // So we need to first put everything here,
        // then do the filtering to remove those wheel and stopdestroying.  
        private List<int> _hitableIndices = new List<int>();

        // the low priority indices are the items which will be hit
        // if the hitableIndices are not equal or greater then the amount afterwards.
        private List<int> _lowPriorityHitableIndices = new List<int>();

        [Inject]
        public IEntityCache cache { get; set; }

        /// <summary>
        /// Does nothing when the activated cell fails CanPlaceSpecial. Otherwise the order matters:
        /// PlayAnimation, reached through ProcessBoost, adds Appear events to companion.item, which
        /// is only set here.
        /// </summary>
        public override void Execute()
        {
            if (CanPlaceSpecial(activatedIndex))
            {
                skillType = CompanionTypeId.S_ActivateForceRocket_5;

                var _item = cache.CreateEntity();
                companion.item = _item;           
                itemFactory.InitBoostItem_5(_item);

                ActivatedCompanion();

                ProcessBoost();

                // Entered only after ProcessBoost has queued every Appear and Hit event and
                // dispatched the hit signals.
                gamePhases.Enter(PhaseType.RenderBoostAnimation);
            }
        }

        protected void ProcessBoost()
        {
            // Both lists are fields, so they are cleared to keep indices from an earlier run of
            // this instance out of the new selection.
            _hitableIndices.Clear();
            _lowPriorityHitableIndices.Clear();

            var objectiveColors = objectives.colors;
            var objectiveTypes = objectives.types;

            // These two maps hold the counts that the collectors subtract from each goal; a
            // collector is skipped when its map is empty.
            if (objectiveColors.Count > 0) 
            {
                CollectIndicesForColorObjectives(objectiveColors);
            }

            if (objectiveTypes.Count > 0)
            {
                CollectIndicesForTypesObjectives(objectiveTypes);
            }

            // collect the treasure box, because we want to hit them
            CollectTreasureDropingItem();

            // Filtering runs once, after every collector, so cells added by any of them are
            // checked.
            RemoveStopDestroyingIndex();

            // read the skill config
            var skill = skillDic.getSkillByID(companion.skillID);
            // param_1 of the skill is the number of cells HitItems aims to hit.
            var hitCount = skill.param_1;

            HitItems(hitCount);

            audioService.Play(AudioId.BoostKittyRockets, true);
        }

        // remove the indices which has items stopdestoying component
        private void RemoveStopDestroyingIndex()
        {
            // temp store the filtered to replace the original one
            // so that we don't need to remove some indices twice or third
            // a little performance gain
            var tempIndices = new List<int>();

            // temp store the filtered low priority indices
            var tempLpIndices = new List<int>();

            // An index survives only when the cell is not stop-destroying and its Items-layer
            // entity has no Wheel component; order and any duplicates are kept.
            int temp = 0;
            for (int i = 0; _hitableIndices != null && i < _hitableIndices.Count; i++)
            {
                temp = _hitableIndices[i];
                if (!itemHelper.IsStopDestroying(temp))
                {
                    var entity = board.GetItemAt(LayerId.Items, temp);
                    if (!entity.HasComponent(CId.Wheel))
                    {
                        tempIndices.Add(temp);
                    }
                }
            }

            for (int i = 0; _lowPriorityHitableIndices != null && i < _lowPriorityHitableIndices.Count; i++)
            {
                temp = _lowPriorityHitableIndices[i];
                if (!itemHelper.IsStopDestroying(temp))
                {
                    var entity = board.GetItemAt(LayerId.Items, temp);
                    if (!entity.HasComponent(CId.Wheel))
                    {
                        tempLpIndices.Add(temp);
                    }
                }
            }

            // The fields are replaced with the new lists rather than edited in place.
            _hitableIndices = tempIndices;
            _lowPriorityHitableIndices = tempLpIndices;
        }

        // find all the treasure box
        private void CollectTreasureDropingItem()
        {
            // Each treasure box contributes the cells below it in its column, through
            // CollectIndicesForDroppable.
            List<int> indices = board.FindItemIndicesWithComponent(LayerId.Items, CId.TreasrureBoxID);
            for (int i = 0; i < indices.Count; i++)
            {
                // because the position of the treasure box is unknown,
                // so we collect the indices below the box to make sure we can
                // destory it.
                CollectIndicesForDroppable(indices[i]);
            }
        }

        // collect all the indices which has gem
        private List<int> CollectIndicesForColor()
        {
            // Board indices, in ascending order, whose Items-layer entity has ItemColor; HitItems
            // uses these as its third tier.
            var indices = new List<int>();

            for (int i = 0; i < board.count; i++)
            {
                var entity = board.GetItemAt(LayerId.Items, i);
                if (entity.HasComponent(CId.ItemColor))
                {
                    indices.Add(i);
                }
            }

            return indices;
        }

        private void CollectIndicesForColorObjectives(IDictionary<ColorId,int> objectiveColors)
        {
            // First groups every colored cell's index by its color, e.g. {Color1: [0, 4, 9],
            // Color2: [2]}.
            var colorIndices = new Dictionary<ColorId, IList<int>>();

            for(int i = 0; i < board.count; ++i)
            {
                var entity = board.GetItemAt(LayerId.Items, i);
                if (entity.HasComponent(CId.ItemColor))
                {
                    var colorId = entity.GetComponent<ItemColor>(CId.ItemColor).id;
                    IList<int> indices;
                    if (!colorIndices.TryGetValue(colorId, out indices))
                    {
                        IList<int> newIndices = new List<int>();
                        colorIndices[colorId] = newIndices;
                        indices = newIndices;
                    }

                    indices.Add(i);
                }
            }

            // For each color in each color goal, takes up to the goal amount minus the count
            // already collected. Example: amount 20, objectiveColors[color] 14 and 4 cells of that
            // color give Min(4, 6) = 4 indices. When a goal is already met, colorAmount is 0 or
            // below and no index is added.
            for(int i = 0, amount = level.colorWinningConditions.Count; i < amount; ++i) {
                var colorCondition = (ColorWinningCondition)level.colorWinningConditions[i];
                for(int j = 0, amountC = colorCondition.colors.Count; j < amountC; ++j) {
                    var color = colorCondition.colors[j];
                    IList<int> indices;
                    if (colorIndices.TryGetValue(color, out indices))
                    {
                        indices.Shuffle();

                        int colorAmount = colorCondition.amount - objectiveColors[color];
                        int colorCountDiff = Math.Min(indices.Count, colorAmount);
                        for (int c = 0; c < colorCountDiff; ++c)
                        {
                            var index = indices[c];
                            _hitableIndices.Add(index);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks each type goal and, when its target is not met, adds cells that can advance it; a
        /// wheel goal uses CollectAlternativeTargets instead.
        /// </summary>
        private void CollectIndicesForTypesObjectives(IDictionary<ItemTypeId,int> types)
        {
            using (var typeGoal = level.typeWinningConditions.GetEnumerator())
            {
                while (typeGoal.MoveNext())
                {
                    var objectiveType = typeGoal.Current.Key;
                    // The target is the level amount plus the round's extra for this type;
                    // TryGetValue leaves currentAmount at 0 when the type has no entry.
                    var objectiveAmount = typeGoal.Current.Value + round.GetExtraWinningCondition(objectiveType);

                    var currentAmount = 0;
                    types.TryGetValue(objectiveType, out currentAmount);
                    if (currentAmount < objectiveAmount)
                    {
                        if (objectiveType == ItemTypeId.Wheel)
                        {
                            CollectAlternativeTargets();
                        }
                        else
                        {
                            var typeIndices = itemHelper.GetIndices(objectiveType);
                            var amountDiff = objectiveAmount - currentAmount;
                            var isDroppable = itemHelper.IsDroppable(objectiveType);
                            
                            // Example: target 12 and 9 collected give amountDiff 3; with 5
                            // matching cells, only the first 3 from GetIndices are examined. The
                            // cap counts examined goal cells, not indices added, since one locked
                            // cell can add every key and one droppable can add a whole column.
                            int amount = Math.Min(typeIndices.Count, amountDiff);
                            for (int i = 0; i < amount; ++i)
                            {
                                var index = typeIndices[i];
                                var cover = board.GetItemAt(LayerId.Covers, index);
                                // When a Lock sits on the Covers layer, the goal cell itself is
                                // not added; every key on the Items layer is added instead, once
                                // each.
                                if (cover.HasComponent(CId.Lock)) {
                                    var keyIndices = board.FindItemIndicesWithComponent(LayerId.Items,CId.Key);
                                    for(int j = 0; j < keyIndices.Count; j++) {
                                        if (!_hitableIndices.Contains(keyIndices[j])) {
                                            _hitableIndices.Add(keyIndices[j]);
                                        }
                                    }
                                } else if (isDroppable)
                                {
                                    CollectIndicesForDroppable(index);
                                }
                                else if (!_hitableIndices.Contains(index))
                                {
                                    _hitableIndices.Add(index);    
                                }                                
                            }
                        }
                    }
                }
            } 
        }

        private void CollectAlternativeTargets()
        {
            // Used for wheel goals. A cell where any stacked entity has AlternativeHailstormTarget
            // goes to the main list. Otherwise, if the entity at position 1 of GetItemsAt's list
            // is both Dissolvable and colored, the cell becomes a low-priority fallback.
            foreach (var index in board.allIndices)
            {
                var items = board.GetItemsAt(index);
                bool foundAlternative = false;
                foreach (var item in items)
                {
                    if (item.HasComponent(CId.AlternativeHailstormTarget))
                    {
                        _hitableIndices.Add(index);
                        foundAlternative = true;
                        break;
                    }
                }

                if (!foundAlternative)
                {
                    var blockItem = items[1];
                    if (blockItem.HasComponent(CId.Dissolvable) && 
                        blockItem.HasComponent(CId.ItemColor))
                    {
                        _lowPriorityHitableIndices.Add(index);
                    }
                }
            }
        }

        /// <summary>
        /// Targets the column below a droppable item. Example: gridY 2 on a board of height 9 scans
        /// rows 3 to 8 at the same gridX.
        /// </summary>
        private void CollectIndicesForDroppable(int droppableIndex)
        {
            var gridX = board.GetGridX(droppableIndex);
            var gridY = board.GetGridY(droppableIndex);

            //go to beginning of the board
            for (var indexY = gridY + 1; indexY < board.height; ++indexY)
            {
                var index = board.GetIndex(gridX, indexY);
                var item = board.GetItemAt(LayerId.Items, index);
                // A destructible blocker not yet listed goes to the main list. Otherwise a
                // non-null item with Hitpoints and without CanExploding goes to the low-priority
                // list, at most once.
                if (itemHelper.IsDestructableBlocker(index)
                    && !_hitableIndices.Contains(index))
                {
                    _hitableIndices.Add(index);
                }
                else if(item != null
                        && item.HasComponent(CId.Hitpoints)
                        && !_lowPriorityHitableIndices.Contains(index)
                        && !item.HasComponent(CId.CanExploding))
                {
                    _lowPriorityHitableIndices.Add(index);
                }
            }
        }

        /// <summary>
        /// Tiers are used in order until hitCount is reached: the main list, the low-priority list,
        /// all colored gems, then any Items-layer entity with Hitpoints. Each top-up runs only when
        /// the earlier tiers fell short.
        /// </summary>
        private void HitItems(int hitCount)
        {
            // Shuffling before the trim decides which main-list cells survive when there are more
            // than hitCount.
            _hitableIndices.Shuffle();

            // if the indices list isn't enough, we use the low priority list
            // by checking the code above, we know the indices from the low priority list
            // are unique, so we don't need to check whether the indices are contained in the list.
            if (_hitableIndices.Count < hitCount)
            {
                _lowPriorityHitableIndices.Shuffle();
                _hitableIndices.AddRange(_lowPriorityHitableIndices);
            }

            // hit all the gems still in the game list
            if (_hitableIndices.Count < hitCount)
            {
                var colorIndices = CollectIndicesForColor();
                colorIndices.Shuffle();

                // ToList builds the filtered gems before AddRange runs, so the Contains check sees
                // the list as it stood before any gems were appended.
                _hitableIndices.AddRange(colorIndices.Where(idx => !_hitableIndices.Contains(idx)).ToList());
            }

            // if still not enough, we hit some random items as long as they're valid.
            if (_hitableIndices.Count < hitCount)
            {
                var randomIndices = new List<int>();

                // Last tier: every Items-layer cell with Hitpoints that is not already chosen. If
                // the board runs out, fewer than hitCount cells are hit.
                for (int i = 0; i < board.count; i++)
                {
                    var item = board.GetItemAt(LayerId.Items, i);
                    if (item.HasComponent(CId.Hitpoints) && 
                        !_hitableIndices.Contains(i))
                    {
                        randomIndices.Add(i);
                    }
                }

                randomIndices.Shuffle();

                _hitableIndices.AddRange(randomIndices);
            }

            // Example: hitCount 5 with 3 main and 4 low-priority cells gives 7 after the top-up.
            // RemoveRange keeps the first 5 in shuffled order; sorting happens only afterwards.
            if (_hitableIndices.Count > hitCount)
            {
                _hitableIndices.RemoveRange(hitCount, _hitableIndices.Count - hitCount);
            }

            // sort ascending by index, that's for the animation. 
            // we want the left top is the first item, right bottom is the last item to show.
            _hitableIndices.Sort();

            // show all hit the items
            for (int i = 0; i < _hitableIndices.Count; i++)
            {
                var index = _hitableIndices[i];
                hitAllLayers.Dispatch(index, true);
                // i is the position in the sorted list, so it sets each rocket's stagger in
                // PlayAnimation.
                PlayAnimation(index, i);
            }

            // read the skill config
            var skill = skillDic.getSkillByID(companion.skillID);

            // takes action to the boss if there's a boss
            hitBoss.Dispatch(_hitableIndices, skill.bossDamage, true);
        }

        /// <summary>
        /// A cell that is already Activated gets no Hit event; instead its existing Activated event
        /// is pushed back to the rocket's hit time. Nothing changes when the item has no ItemEvents
        /// or no Activated event.
        /// </summary>
        private void DelayActivate(Entity item, float delayTime)
        {
            var itemEvents = item.GetComponent<ItemEvents>(CId.ItemEvents);

            if (itemEvents != null)
            {
                var evt = itemEvents.GetEventByID(ItemEventId.Activated);
                if (evt != null)
                {
                    evt.delay = delayTime;
                }
            }
        }

        private void PlayAnimation(int targetIndex, int count)
        {
            Vector3 targetPosition = board.GetScreenPos(targetIndex);

            // The Appear event goes on the boost entity created in Execute and carries the
            // target's screen position and index.
            ItemEvents ievts = companion.item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            var evt = new ItemEvents.Event{
                id = ItemEventId.Appear,
            };
            // Rockets launch one after another with delay 0.5 + 0.16 × count, so the fourth cell
            // (count 3) launches at 0.98.
            evt.delay = 0.5f + count * 0.16f;
            evt.options.Add("targetPosition", targetPosition);
            evt.options.Add("type", ProjectileType.Rocket);
            evt.options.Add("targetDepth", targetIndex);
            ievts.events.Add(evt);

            var item = board.GetItemAt(LayerId.Items, targetIndex);

            // The hit lands 1.6 after launch; for count 3 that is 2.58.
            var hitDelay = 0.5f  + count * 0.16f + 1.6f;
            if (item.HasComponent(CId.Activated))
            {
                DelayActivate(item, hitDelay);
            }
            else
            {
                ievts = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                evt = new ItemEvents.Event
                {
                    id = ItemEventId.Hit
                };
                evt.delay = hitDelay;
                ievts.events.Add(evt);
            }
        }

        /// <summary>
        /// When the skill's selection is above 0, the chosen cell must hold some colored,
        /// non-Climbing entity and no entity with SwapBlocking. Otherwise only blocking or glue
        /// cells are rejected.
        /// </summary>
        protected virtual bool CanPlaceSpecial(int index)
        {
            var skillID = companion.skillID;
            var skill = skillDic.getSkillByID(skillID);
            if (skill.selection > 0)
            {
                var items = board.GetItemsAt(index);
                bool hasSwapBlockerComponent = false;
                bool hasColoredGemsComponent = false;
                foreach (var item in items) {
                    hasSwapBlockerComponent |= item.HasComponent(CId.SwapBlocking);
                    hasColoredGemsComponent |= item.HasComponent(CId.ItemColor) && !item.HasComponent(CId.Climbing);
                }
                return (!hasSwapBlockerComponent) && hasColoredGemsComponent;
            }
            else
            {
                if (itemHelper.IsBlockingOrGlue(index))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
