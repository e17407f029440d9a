/*
 * Initializes the given entity as a new item for a refilled board slot, then tags it Refilled. A
 * tutorial step may dictate the slot's color. Otherwise a type string is drawn from pools built
 * from level spawn percentages, live board counts and round color percentages. The string is split
 * at an underscore into a type name and a value, such as hitpoints or a color number, and the
 * matching item factory method initializes the entity.
 */
using System;
using System.Collections.Generic;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    public class RefillGem : strange.extensions.command.impl.Command
    {
        [Inject]
        public Entitas.Entity item { get; set; }
        [Inject]
        public IBoard board { get; set; }
        [Inject]
        public IItemFactory itemFactory { get; set; }
        [Inject]
        public ISettings settings { get; set; }
        [Inject]
        public IRound round { get; set; }
        [Inject]
        public ITutorial tutorial { get; set; }
        [Inject]
        public IColors colors { get; set; }
        [Inject]
        public ILevel level { get; set; }

        public override void Execute()
        {
            // Entities without a board position are left untouched and are not marked Refilled.
            var boardPosition = item.GetComponent<BoardPosition>(CId.BoardPosition);
            if (boardPosition == null)
            {
                return;
            }

            //keep original position
            var index = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
            var x = board.GetGridX(index);
            var y = board.GetGridY(index);


            //check for tutorial
            var step = tutorial.GetCurrentStep();
            if (step != null)
            {
                // A tutorial color takes precedence over random refill. The entity gets
                // TutorialColor as well as Refilled, and the random pools are never built.
                var tutorialItem = step.GetRefillColor(x, y);
                if (tutorialItem != null)
                {
                    var colorId = colors.GetColorId("Color" + tutorialItem);
                    itemFactory.InitNormalGem(item, index, colorId);
                    item.AddComponent(CId.TutorialColor);
                    item.AddComponent(CId.Refilled);
                    return;
                }
            }

            string itemToRefill = GetRandomRefillType();
            // For example, "Dirt_2" gives the name Dirt and the value 2, while a string with no
            // underscore gets the value "0".
            var itemInfo = itemToRefill.Split('_');
            var itemName = itemInfo[0];
            var itemValue = itemInfo.Length > 1 ? itemInfo[1] : "0";
            if (itemName == ItemTypeId.Dirt.ToString())
            {
                // Convert.ToInt32 throws a FormatException if the value part is not numeric.
                var hitpoints = Convert.ToInt32(itemValue);
                itemFactory.InitDirtGem(item, index, false, hitpoints);
            }
            else if (itemName == ItemTypeId.CannonGem.ToString())
            {
                itemFactory.InitCannonGem(item, index, ColorId.Random, SeededRandom.NextInt(6));
            }
            else if (itemName == ItemTypeId.Question.ToString())
            {
                itemFactory.InitQuestionGem(item, index, ColorId.Random);
            }
            else  if (itemName.Contains(ItemTypeId.Key.ToString()))
            {
                // The name is matched with Contains, so any name holding the key type name lands
                // here. The value is the key's color number, so "Key_3" gives (ColorId)3.
                int colorNumber = int.Parse(itemValue);
                itemFactory.InitKey(item, index, (ColorId) colorNumber);
            }
            else
            {
                // Every other string becomes a normal gem with ColorId.Random.
                itemFactory.InitNormalGem(item, index, ColorId.Random);
            }

            item.AddComponent(CId.Refilled);
        }

        /// <summary>
        /// Builds two pools keyed by type string. availableNormal holds types whose board count is
        /// still below their minimum, and availableItems holds types between minimum and maximum.
        /// When availableNormal is non-empty it is drawn from first, so minimums fill before
        /// anything else.
        /// </summary>
        private string GetRandomRefillType()
        {
            var availableItems = new Dictionary<string, int>();
            var availableNormal = new Dictionary<string, int>();

            var totalPercentage = 0;
            
            IEnumerable<Entitas.Entity> dirts = null;
            IEnumerable<Entitas.Entity> normals = null;
            // Counts live board items by type string such as Dirt_2 or Key_1. These keys are
            // looked up with the level's spawn percentage keys.
            var spawnedItems = new Dictionary<string, int>();
            var value = 0;
            var temp = 0;
            var name = "";
            // Total keys on the items layer across every color.
            var totalItemCount = 0;
            foreach (var itemTypePercentage in level.itemSpawnPercentages)
            {
                var min = level.itemSpawnMin[itemTypePercentage.Key];
                var max = level.itemSpawnMax[itemTypePercentage.Key];

                // A key type is only offered while a lock cover of the same color needs more keys
                // than exist on the board.
                if(itemTypePercentage.Value > 0 && Level.ItemType_CID_Map[itemTypePercentage.Key] == CId.Key) {
                    var min_key = level.itemTotalSpawnMin[ItemTypeId.Key.ToString()];
                    var max_key = level.itemTotalSpawnMax[ItemTypeId.Key.ToString()];
                    ItemColor colorid;
                    Hitpoints hitpoints;
                    List<int> _availableKeysLockIndices = null;
                    _availableKeysLockIndices = board.FindItemIndicesWithComponent(LayerId.Covers, CId.Lock);
                    if(_availableKeysLockIndices != null) {
                        var keyLocks = new Dictionary<string, int>();
                        var hasLock = false;
                        // Records the highest hitpoints among locks of each color. For example,
                        // two color 1 locks with 2 and 3 hitpoints give Key_1 = 3.
                        for (int i = 0; i < _availableKeysLockIndices.Count; i++) {
                            var itemLock = board.GetItemAt(LayerId.Covers, _availableKeysLockIndices[i]);
                            if(itemLock.HasComponent(CId.Lock)) {
                                value = 0;
                                hasLock = true;
                                colorid = itemLock.GetComponent<ItemColor>(CId.Lock_Color);
                                hitpoints = itemLock.GetComponent<Hitpoints>(CId.Lock_Hitpoints);
                                // Concatenating the enum yields its name, so names take the form
                                // Key_<color number>.
                                name = ItemTypeId.Key + "_" + (int) colorid.id;
                                keyLocks.TryGetValue (name, out value);
                                keyLocks[name] = Math.Max(hitpoints.amount, value);
                            }
                        }
                        if(hasLock) {
                            // Existing keys are counted only for the first key type that reaches
                            // this point, and later key types reuse spawnedItems and
                            // totalItemCount.
                            if(normals == null) {
                                normals = board.FindItemsWithComponent(LayerId.Items, CId.Key);
                                foreach(var normal in normals) {
                                    temp = 0;
                                    colorid = normal.GetComponent<ItemColor>(CId.ItemColor);
                                    name = ItemTypeId.Key + "_" + (int) colorid.id;
                                    spawnedItems.TryGetValue (name, out temp);
                                    spawnedItems[name] = temp + 1;
                                    totalItemCount++;
                                }
                            }

                            if(keyLocks.ContainsKey(itemTypePercentage.Key)) {
                                temp = 0;
                                value = 0;
                                spawnedItems.TryGetValue (itemTypePercentage.Key, out temp);
                                keyLocks.TryGetValue (itemTypePercentage.Key, out value);
                                // Lowers min to the lock's hitpoints when those are smaller, so
                                // the minimum never asks for more keys than the locks need.
                                min = value >= min ? min : value; //To prevent case: minimum than existing key
                                // For example, if a Key_1 lock needs 3 and one key exists, 1 < 3
                                // keeps the type eligible.
                                if(temp < value) {
                                    // Between the level's total key limits, the type joins the
                                    // weighted pool if it is below its own max. Below the total
                                    // minimum, it is forced through availableNormal while under
                                    // its own min.
                                    if(totalItemCount >= min_key && totalItemCount < max_key) {
                                        temp = 0;
                                        spawnedItems.TryGetValue (itemTypePercentage.Key, out temp);
                                        if(temp < max) { 
                                            availableItems [itemTypePercentage.Key] = itemTypePercentage.Value;

                                            totalPercentage += itemTypePercentage.Value;
                                        }
                                    } else if(totalItemCount < min_key) {
                                        temp = 0;
                                        spawnedItems.TryGetValue (itemTypePercentage.Key, out temp);
                                        if(temp < min) {
                                            availableNormal [itemTypePercentage.Key] = itemTypePercentage.Value;
                                        }
                                    }
                                }
                            }
                        } else {
                            // No listed index still holds a lock, so the board is asked to clear
                            // its fixed list for lock covers.
                            board.ClearFixedItemListWithComponent(LayerId.Covers, CId.Lock);
                        }
                    }
                } else if(itemTypePercentage.Value > 0 && Level.ItemType_CID_Map[itemTypePercentage.Key] == CId.Dirt) {
                    temp = 0;
                    if(dirts == null) {
                        // Dirt is counted once and keyed by hitpoints, so two dirts with 2
                        // hitpoints give Dirt_2 = 2.
                        dirts = board.FindItemsWithComponent(LayerId.Items, CId.Dirt);
                        foreach(var dirt in dirts) {
                            temp = 0;
                            var hitPoints = dirt.GetComponent<Hitpoints>(CId.Hitpoints);
                            name = ItemTypeId.Dirt + "_" + hitPoints.amount;
                            spawnedItems.TryGetValue (name, out temp);
                            spawnedItems[name] = temp + 1;
                        }
                    }
                    temp = 0;
                    spawnedItems.TryGetValue (itemTypePercentage.Key, out temp);
                    // A count below min goes to the forced pool, and one below max goes to the
                    // weighted pool with its percentage added. At max or above, the type is left
                    // out.
                    if(temp < min) {
                        availableNormal [itemTypePercentage.Key] = itemTypePercentage.Value;
                    } else if(temp < max) { 
                        availableItems [itemTypePercentage.Key] = itemTypePercentage.Value;

                        totalPercentage += itemTypePercentage.Value;
                    }
                } else if(itemTypePercentage.Value > 0) {
                    var itemCID = Level.ItemType_CID_Map[itemTypePercentage.Key];
                    // Other types are counted by their mapped component alone, with no value
                    // suffix, and are recounted for each such type.
                    var items = board.FindItemsWithComponent(LayerId.Items, itemCID);
                    temp = 0;
                    foreach(var item in items)
                    {
                        temp++;
                    }
                    if(temp < min) {
                        availableNormal [itemTypePercentage.Key] = itemTypePercentage.Value;
                    } else if(temp < max) { 
                        availableItems [itemTypePercentage.Key] = itemTypePercentage.Value;

                        totalPercentage += itemTypePercentage.Value;
                    }
                }
            }

            // add percentage of colored items if other item percentages are low
            if (totalPercentage < 100)
            {
                int colorSum = 0;
                foreach (var colorPercentage in round.colorSpawnPercentages)
                {
                    colorSum += colorPercentage.Value;
                }

                foreach (var colorPercentage in round.colorSpawnPercentages)
                {
                    // For example, with a total of 40 and colors at 50 and 50, each color gets 50
                    // * 60 / 100 = 30. Integer division can drop remainders.
                    availableItems[colorPercentage.Key.ToString()] = colorPercentage.Value * (100 - totalPercentage) / colorSum;
                }
            }

            // Pool values are the spawn percentages handed to round.GetRandomItem.
            if(availableNormal.Count > 0) {
                return round.GetRandomItem(availableNormal);
            }
            return round.GetRandomItem(availableItems);
        }
    }
}
