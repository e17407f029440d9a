/*
 * Provides the editor panel for a single level's settings, copying values between the current
 * level from the level list and an injected view. Each time the panel is shown, Init resets the
 * view and fills it from the level through one Init helper per section. SaveSettings reverses that
 * through matching Save helpers, which write view values back by the same row indexes. The two
 * calculate handlers run in a fixed order: save, dispatch the objective update, optionally
 * recompute star thresholds, then Init again so the view shows the recalculated level. Row order
 * comes from the static tables, so Init and Save must enumerate the same table for a row index to
 * mean the same entry.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace Alsanor.Hex4
{
    public class LevelSettingsMediator : ManagedMediator<ILevelSettingsView>
    {
        /// <summary>
        /// Sentinel shown as the first boss choice. SaveSettings turns it back into an empty
        /// bossName, and InitBoss turns an empty bossName into it.
        /// </summary>
        private const String NO_BOSS_STRING = "No boss";
        /// <summary>
        /// Companion types offered as skill objectives. The list position is the row index passed
        /// to the view, so reordering entries moves rows but keeps saved values keyed by type.
        /// </summary>
        private static List<CompanionTypeId> _skillObjectives = new List<CompanionTypeId> {
                CompanionTypeId.ColorChanger
                , CompanionTypeId.ColorCollect
                , CompanionTypeId.InstaBomb
                , CompanionTypeId.Magneto
                , CompanionTypeId.ColumnBurster
                , CompanionTypeId.ColorLimiter
                , CompanionTypeId.StarDroid
                , CompanionTypeId.BombClassic
                , CompanionTypeId.RowBurster
                , CompanionTypeId.Snake
                , CompanionTypeId.S_ActivateBomb
                , CompanionTypeId.S_ReplaceBomb
                , CompanionTypeId.S_ReplaceBomb_R3_S3
                , CompanionTypeId.S_ActovateDoubleBomb
                , CompanionTypeId.S_ReplaceDoubleBomb
                , CompanionTypeId.S_ActivateLine
                , CompanionTypeId.S_ReplaceLine
                , CompanionTypeId.S_ReplaceLine_S3
                , CompanionTypeId.S_ActivateCrossLine
                , CompanionTypeId.S_ReplaceCrossLine
                , CompanionTypeId.S_ReplaceTriLine
                , CompanionTypeId.S_ReplaceRainBomb
                , CompanionTypeId.S_ReplaceRainBomb_R
                , CompanionTypeId.S_ReplaceCliber
                , CompanionTypeId.S_ActivateForceBomb
                , CompanionTypeId.S_ActivateForceRowBullet
                , CompanionTypeId.S_ActivateRocket
                , CompanionTypeId.S_ActivateCannon_R
                , CompanionTypeId.S_ReplaceLine_RS
            };

        /// <summary>
        /// Pairs an item type with the sprite the view shows for its objective row.
        /// </summary>
        private struct ItemSpritePair
        {
            public ItemTypeId typeId;
            public string spriteId;
        };
        /// <summary>
        /// Item objective rows in list order. InitItemObjectives and SaveItemObjectives both index
        /// this list, so index i names the same item type on load and on save.
        /// </summary>
        private static IList<ItemSpritePair> _typeSpriteMap = new List<ItemSpritePair>
        {
            new ItemSpritePair{typeId = ItemTypeId.Layered,spriteId = "layer_2"}
            ,new ItemSpritePair{typeId = ItemTypeId.Caged,spriteId = "caged_" + 1}
            ,new ItemSpritePair{typeId = ItemTypeId.Creator,spriteId = "creator_" + 1}
            ,new ItemSpritePair{typeId = ItemTypeId.Drop1,spriteId = "diamond1"}
            ,new ItemSpritePair{typeId = ItemTypeId.Drop2,spriteId ="diamond2"}
            ,new ItemSpritePair{typeId = ItemTypeId.Drop3,spriteId = "diamond3"}
            ,new ItemSpritePair{typeId = ItemTypeId.Dirt,spriteId = "dirt_" + 1}
            ,new ItemSpritePair{typeId = ItemTypeId.Wheel,spriteId = "Wheel_6Gem"}
            ,new ItemSpritePair{typeId = ItemTypeId.Viral,spriteId = "chocolate"}
            ,new ItemSpritePair{typeId = ItemTypeId.Climber,spriteId = "Climber_Blue"}
            ,new ItemSpritePair{typeId = ItemTypeId.CannonGem,spriteId = "cannon_gem_lightblue_" + 1}
            ,new ItemSpritePair{typeId = ItemTypeId.Bomb,spriteId = "bomb"}
            ,new ItemSpritePair{typeId = ItemTypeId.Bullet,spriteId = "bullet"}
            ,new ItemSpritePair{typeId = ItemTypeId.BulletBomb,spriteId = "bulletbomb"}
            ,new ItemSpritePair{typeId = ItemTypeId.BulletStar,spriteId = "bulletstar"}
            ,new ItemSpritePair{typeId = ItemTypeId.DoubleBomb,spriteId = "doublebomb"}
            ,new ItemSpritePair{typeId = ItemTypeId.DoubleRainbow,spriteId = "doublerainbow"}
            ,new ItemSpritePair{typeId = ItemTypeId.RainBomb,spriteId = "rainbomb"}
            ,new ItemSpritePair{typeId = ItemTypeId.Rainbow,spriteId = "rainbow"}
            ,new ItemSpritePair{typeId = ItemTypeId.RainBullet,spriteId = "rainbullet"}
            ,new ItemSpritePair{typeId = ItemTypeId.Tape,spriteId = "tape_" + 1}
        };

        /// <summary>
        /// Keys are the enum name plus an optional suffix, e.g. ItemTypeId.Dirt + "_1" gives
        /// "Dirt_1". These strings are the keys stored in the level's per-item spawn percentage,
        /// min and max tables, and the values are the row sprites.
        /// </summary>
        private static IDictionary<String, String> _itemSpriteMap = new Dictionary<String, String>
        {
            { ItemTypeId.Dirt + "_1", "dirt_" + 1 },
            { ItemTypeId.Dirt + "_2", "dirt_" + 2 },
            { ItemTypeId.Dirt + "_3", "dirt_" + 3 },
            { ItemTypeId.Dirt + "_4", "dirt_" + 4 },
            { ItemTypeId.Dirt + "_5", "dirt_" + 5 },
            { ItemTypeId.CannonGem.ToString(), "cannon_gem_lightblue_" + 1 },
            { ItemTypeId.Question.ToString(), "question_blue" },
            { ItemTypeId.Key + "_0", "key_lightblue" },
            { ItemTypeId.Key + "_1", "key_pink" },
            { ItemTypeId.Key + "_2", "key_yellow" },
            { ItemTypeId.Key + "_3", "key_red" },
            { ItemTypeId.Key + "_4", "key_blue" },
            { ItemTypeId.Key + "_5", "key_green" }
        };

        /// <summary>
        /// Single-entry table for the total spawn min and max rows, keyed by the plain Key enum
        /// name.
        /// </summary>
        private static IDictionary<String, String> _itemTotalSpriteMap = new Dictionary<String, String>
        {
             { ItemTypeId.Key.ToString(), "key_lightblue" },
        };

        [Inject]
        public ILevelList levelList { get; set; }

        [Inject]
        public IColors colors { get; set; }

        [Inject]
        public CalculateObjectiveHitpointsSignal calculateObjectiveHitpoints { get; set; }

        [Inject]
        public UpdateItemObjectiveSettingsSignal updateItemObjectiveSettings { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public IGameConfig gameConfig { get; set; }

        [Inject]
        public SaveLevelSettingsSignal saveLevelSettingsSignal { get; set; }

        /// <summary>
        /// Both this and updateItemObjectiveSettings are injected with the same signal type.
        /// SaveSettings dispatches through this one.
        /// </summary>
        [Inject]
        public UpdateItemObjectiveSettingsSignal updateItemObjectives { get; set; }

        /// <summary>
        /// Subscriptions here must mirror TearDown exactly, or a handler left attached would run
        /// once more after each rewire.
        /// </summary>
        protected override void WireUp()
        {
            saveLevelSettingsSignal.AddListener(SaveSettings);
            view.onClose += OnClose;
            view.onCalculateMasteryValues += OnCalculateMasteryValues;
            view.onCalculateObjectiveValues += OnCalculateObjectiveValues;
        }

        protected override void TearDown()
        {
            saveLevelSettingsSignal.RemoveListener(SaveSettings);
            view.onClose -= OnClose;
            view.onCalculateMasteryValues -= OnCalculateMasteryValues;
            view.onCalculateObjectiveValues -= OnCalculateObjectiveValues;
        }

        /// <summary>
        /// Activates and refreshes the current view before Init, so every view setter runs on an
        /// active, refreshed view.
        /// </summary>
        public override void RefreshView()
        {
            var wireableView = (WireableView)_managedView.currentView;
            wireableView.gameObject.SetActive(true);
            wireableView.Refresh();
            Init();
        }

        /// <summary>
        /// Deactivates the panel and then dispatches the world map drag signal.
        /// </summary>
        protected override void OnHide()
        {
            var wireableView = (WireableView)_managedView.currentView;
            wireableView.gameObject.SetActive(false);
            worldMapDragSignal.Dispatch();
        }

        /// <summary>
        /// Reset comes first, because the Add* calls in the helpers below append rows and would
        /// otherwise stack on rows from an earlier show.
        /// </summary>
        private void Init()
        {
            view.Reset();
            var level = levelList.level;

            view.title = level.name;

            view.levelNum = level.levelNum.ToString();
            view.copyLevel = false;

            view.selectedCompanion = (int)level.companionType;
            view.companionCharge = level.companionRequiredCharge;

            view.moves = level.maxMoves;
            view.acsMin = level.acsMin;
            view.acsMax = level.acsMax;

            // TryGetValue leaves climberCount at 0 when the level has no climber entry, so the
            // view shows zero rather than failing.
            int climberCount;
            level.ensureItems.TryGetValue(ItemTypeId.Climber, out climberCount);
            view.amountClimbers = climberCount;

            InitStarThresholds();
            InitSpawningRatios();
            InitSpawningItemMin();
            InitSpawingItemMax();
            InitSpawningItemTotalMin();
            InitSpawningItemTotalMax();
            InitColorObjectives();
            InitItemObjectives();
            InitMoveOverObjective();
            InitSkillObjectives();
            InitScoreObjectives();
            InitMovesOver();
            InitSuperGemHandling();
            InitColorOrder();
            InitBoss();
        }

        private void InitBoss()
        {
            // The sentinel is always at index 0, ahead of the configured bosses in config order.
            List<String> bossNames = new List<String> { NO_BOSS_STRING };
            foreach (BossData boss in gameConfig.bosses)
            {
                bossNames.Add(boss.name);
            }

            var level = levelList.level;

            view.availableBossNames = bossNames;
            view.selectedBossName = string.IsNullOrEmpty(level.bossName) ? NO_BOSS_STRING : level.bossName;

            view.availableSpawningSetNames = gameConfig.availableSpawningSets;
            // An unset spawning set falls back to the first configured set, or to an empty string
            // if none is configured.
            view.selectedSpawningSetName = string.IsNullOrEmpty(level.spawningSetName) ?
                gameConfig.availableSpawningSets.Count <= 0 ? string.Empty : gameConfig.availableSpawningSets[0]
                : level.spawningSetName;
        }

        private void InitStarThresholds()
        {
            var level = levelList.level;
            view.starThresholds = level.starThresholds;
        }

        /// <summary>
        /// Closing only clears the view and writes nothing to the level. Unsaved edits are lost
        /// unless the save signal ran first.
        /// </summary>
        private void OnClose()
        {
            view.Reset();
        }

        /// <summary>
        /// Copies every view field back onto the current level, then stores it in the level list.
        /// When copyLevel is set, it stores a clone under a fresh id instead. The view's levelNum
        /// must parse as an int, because int.Parse throws otherwise.
        /// </summary>
        private void SaveSettings()
        {
            var level = levelList.level;
            level.name = view.title;
            level.companionType = (CompanionTypeId)view.selectedCompanion;
            level.companionRequiredCharge = view.companionCharge;
            level.maxMoves = view.moves;
            level.acsMin = view.acsMin;
            level.acsMax = view.acsMax;
            level.starThresholds = view.starThresholds;
            // Maps the sentinel back to an empty string, so no level stores the literal text as a
            // boss name.
            level.bossName = view.selectedBossName == NO_BOSS_STRING ? String.Empty : view.selectedBossName;
            level.spawningSetName = view.selectedSpawningSetName;

            // A zero or negative climber count removes the entry instead of storing it, which
            // keeps ensureItems free of zero counts.
            if (view.amountClimbers > 0)
            {
                level.ensureItems[ItemTypeId.Climber] = view.amountClimbers;
            }
            else
            {
                level.ensureItems.Remove(ItemTypeId.Climber);
            }

            SaveSpawningRatios();
            SaveSpawingItemMin();
            SaveSpawingItemMax();
            SaveSpawingItemTotalMax();
            SaveSpawingItemTotalMin();
            SaveColorObjectives();
            SaveItemObjectives();
            SaveSkillObjectives();
            SaveScoreObjectives();
            SaveMovesOverObjectives();
            SaveSuperGemHandling();
            SaveColorOrder();
            // In the normal path the edited level takes the number from the view, and the current
            // index is set to that number minus one before objectives are updated. For example,
            // levelNum "12" gives index 11.
            if (!view.copyLevel)
            {
                level.levelNum = int.Parse(view.levelNum);
                levelList.SetLevel(level);
                levelList.currentLevelIndex = level.levelNum - 1;
                updateItemObjectives.Dispatch();

            }
            else
            {
                // The clone takes the view's number while the original keeps its own, so two
                // indexes are touched. Objectives are updated for the clone first, then the index
                // returns to the original and objectives are updated again.
                var newLevel = level.Clone();
                newLevel.id = CreateNewLevelId();
                newLevel.levelNum = int.Parse(view.levelNum);
                levelList.SetLevel(newLevel);
                levelList.currentLevelIndex = newLevel.levelNum - 1;
                updateItemObjectives.Dispatch();
                levelList.currentLevelIndex = level.levelNum - 1;
                updateItemObjectives.Dispatch();
            }
        }


        /// <summary>
        /// Draws 32-hex-digit GUIDs ("N" format, no hyphens) until one is absent from every
        /// existing level id, so a copied level never shares an id with a level already in the
        /// list.
        /// </summary>
        protected string CreateNewLevelId()
        {
            var availableLevelIdsList = new List<string>();
            for (int i = 0, count = levelList.levels.Count; i < count; i++)
            {
                var currentLevel = levelList.levels[i];
                availableLevelIdsList.Add(currentLevel.id);
            }

            var newLevelId = string.Empty;
            do
            {
                newLevelId = Guid.NewGuid().ToString("N");
            } while (availableLevelIdsList.Contains(newLevelId));

            return newLevelId;
        }

        /// <summary>
        /// Row i takes the saved minimum for the item key, or 0 when the level has none. The index
        /// follows the enumeration of _itemSpriteMap, which SaveSpawingItemMin repeats to read the
        /// rows back.
        /// </summary>
        private void InitSpawningItemMin()
        {
            var level = levelList.level;
            int i = 0;
            foreach (var itemPair in _itemSpriteMap)
            {
                var itemKey = itemPair.Key;
                var spriteId = itemPair.Value;
                var spawnRatio = 0;
                level.itemSpawnMin.TryGetValue(itemKey, out spawnRatio);
                view.AddMinSpawnRatio(i, spriteId, spawnRatio, itemKey);
                i++;
            }
        }

        /// <summary>
        /// Same pattern as the per-item rows, but over the total table and the level's total
        /// minimum values.
        /// </summary>
        private void InitSpawningItemTotalMin()
        {
            var level = levelList.level;
            int i = 0;
            foreach (var itemPair in _itemTotalSpriteMap)
            {
                var itemKey = itemPair.Key;
                var spriteId = itemPair.Value;
                var spawnRatio = 0;
                level.itemTotalSpawnMin.TryGetValue(itemKey, out spawnRatio);
                view.AddTotalMinSpawnRation(i, spriteId, spawnRatio, itemKey);
                i++;
            }
        }

        private void InitSpawningItemTotalMax()
        {
            var level = levelList.level;
            int i = 0;
            foreach (var itemPair in _itemTotalSpriteMap)
            {
                var itemKey = itemPair.Key;
                var spriteId = itemPair.Value;
                var spawnRatio = 0;
                level.itemTotalSpawnMax.TryGetValue(itemKey, out spawnRatio);
                view.AddTotalMaxSpawnRatio(i, spriteId, spawnRatio, itemKey);
                i++;
            }
        }

        private void InitSpawingItemMax()
        {
            var level = levelList.level;
            int i = 0;
            foreach (var itemPair in _itemSpriteMap)
            {
                var itemKey = itemPair.Key;
                var spriteId = itemPair.Value;
                var spawnRatio = 0;
                level.itemSpawnMax.TryGetValue(itemKey, out spawnRatio);
                view.AddMaxSpawnRatio(i, spriteId, spawnRatio, itemKey);
                i++;
            }
        }

        /// <summary>
        /// Clears the table and then writes every row, zeros included. Unlike the objective savers,
        /// a 0 here is stored explicitly, and any key outside _itemSpriteMap is dropped.
        /// </summary>
        private void SaveSpawingItemMin()
        {
            var level = levelList.level;
            level.itemSpawnMin.Clear();

            int i = 0;
            foreach (var itemPair in _itemSpriteMap)
            {
                var itemKey = itemPair.Key;
                var actual = view.GetSpawnItemMin(i);

                level.itemSpawnMin[itemKey] = actual;
                i++;
            }
        }

        private void SaveSpawingItemMax()
        {
            var level = levelList.level;
            level.itemSpawnMax.Clear();

            int i = 0;
            foreach (var itemPair in _itemSpriteMap)
            {
                var itemKey = itemPair.Key;
                var actual = view.GetSpawnItemMax(i);

                level.itemSpawnMax[itemKey] = actual;
                i++;
            }
        }

        /// <summary>
        /// Clears and rewrites the total minimum for each key of the total table, reading row i in
        /// the same order InitSpawningItemTotalMin used.
        /// </summary>
        private void SaveSpawingItemTotalMin()
        {
            var level = levelList.level;
            level.itemTotalSpawnMin.Clear();

            int i = 0;
            foreach (var itemPair in _itemTotalSpriteMap)
            {
                var itemKey = itemPair.Key;
                var actual = view.GetSpawnTotalItemMin(i);

                level.itemTotalSpawnMin[itemKey] = actual;
                i++;
            }
        }

        private void SaveSpawingItemTotalMax()
        {
            var level = levelList.level;
            level.itemTotalSpawnMax.Clear();

            int i = 0;
            foreach (var itemPair in _itemTotalSpriteMap)
            {
                var itemKey = itemPair.Key;
                var actual = view.GetSpawnTotalItemMax(i);

                level.itemTotalSpawnMax[itemKey] = actual;
                i++;
            }
        }

        /// <summary>
        /// Fills the spawn percentage rows from itemSpawnPercentages, with 0 when a key is absent,
        /// in _itemSpriteMap order.
        /// </summary>
        private void InitSpawningRatios()
        {
            var level = levelList.level;
            int i = 0;
            foreach (var itemPair in _itemSpriteMap)
            {
                var itemKey = itemPair.Key;
                var spriteId = itemPair.Value;
                var spawnRatio = 0;
                level.itemSpawnPercentages.TryGetValue(itemKey, out spawnRatio);
                view.AddDirtSpawnRatio(i, spriteId, spawnRatio, itemKey);
                i++;
            }
        }

        /// <summary>
        /// Rebuilds itemSpawnPercentages from the view rows, storing every key in the table with
        /// its current value.
        /// </summary>
        private void SaveSpawningRatios()
        {
            var level = levelList.level;
            level.itemSpawnPercentages.Clear();

            int i = 0;
            foreach (var itemPair in _itemSpriteMap)
            {
                var itemKey = itemPair.Key;
                var actual = view.GetDirtSpawnRatio(i);

                level.itemSpawnPercentages[itemKey] = actual;
                i++;
            }
        }

        /// <summary>
        /// Turns each winning condition into per-color row values. In a multi-color condition, each
        /// color after the first gets 1 and the first color keeps the rest. For example, colors
        /// [A,B,C] with amount 10 gives C=1, B=1, A=8. Any condition with more than one color
        /// switches the view to combined mode.
        /// </summary>
        private void InitColorObjectives()
        {
            var level = levelList.level;
            var allColors = colors.allColors;
            var colorConditions = level.colorWinningConditions;
            var combinedColors = false;
            var gemObjectives = new Dictionary<int, int>();
            foreach (var condition in colorConditions)
            {
                var objectiveColors = condition.colors;
                var gemsLeft = condition.amount;
                var gemObjective = 0;
                for (int i = objectiveColors.Count - 1; i >= 0; i--)
                {
                    //most left gem gets all remaining gems
                    if (i == 0)
                    {
                        gemObjective = gemsLeft;
                    }
                    else
                    {
                        combinedColors = true;
                        gemObjective = 1;
                        gemsLeft = gemsLeft - gemObjective;
                    }
                    var gemIndex = allColors.IndexOf(objectiveColors[i]);
                    // Dictionary.Add throws if two conditions name the same color, because the gem
                    // index would repeat.
                    gemObjectives.Add(gemIndex, gemObjective);
                }
            }

            view.combinedColors = combinedColors;
            // Colors without a condition show 0, because TryGetValue defaults objective to 0.
            for (int i = 0, count = allColors.Count; i < count; i++)
            {
                ColorId color = allColors[i];
                String spriteId = colors.GetSpriteId(color);
                var objective = 0;
                gemObjectives.TryGetValue(i, out objective);
                view.AddColorObjective(i, spriteId, objective, color);
            }
        }

        /// <summary>
        /// Rebuilds color conditions from the rows. In combined mode, every color with a positive
        /// value joins one condition whose amount is the sum, e.g. A=8, B=1, C=1 gives [A,B,C] with
        /// amount 10, which InitColorObjectives splits back to the same rows. Otherwise each
        /// positive color gets its own condition. In combined mode the single condition is added
        /// even when no row is positive, leaving it with no colors and amount 0.
        /// </summary>
        private void SaveColorObjectives()
        {
            var level = levelList.level;
            var allColors = colors.allColors;

            level.colorWinningConditions.Clear();

            ColorWinningCondition currentObjective = null;
            if (view.combinedColors)
            {
                currentObjective = new ColorWinningCondition();
                currentObjective.colors = new List<ColorId>();
                level.colorWinningConditions.Add(currentObjective);
            }

            for (int i = 0, count = allColors.Count; i < count; i++)
            {
                ColorId color = allColors[i];
                int objective = view.GetColorObjective(i);

                if (objective > 0)
                {
                    if (view.combinedColors)
                    {
                        currentObjective.colors.Add(color);
                        currentObjective.amount += objective;
                    }
                    else
                    {
                        currentObjective = new ColorWinningCondition { colors = new List<ColorId> { color }, amount = objective };
                        level.colorWinningConditions.Add(currentObjective);
                    }
                }
            }
        }

        /// <summary>
        /// Row i always maps to _typeSpriteMap[i]. A missing type shows 0 through TryGetValue's
        /// default.
        /// </summary>
        private void InitItemObjectives()
        {
            var level = levelList.level;
            for (int i = 0; i < _typeSpriteMap.Count; i++)
            {
                var itemPair = _typeSpriteMap[i];
                int objective;
                level.typeWinningConditions.TryGetValue(itemPair.typeId, out objective);
                view.AddItemObjective(i, itemPair.spriteId, objective, itemPair.typeId);
            }
        }

        /// <summary>
        /// Only positive values are stored, so clearing a row to 0 removes that item type from the
        /// level's winning conditions.
        /// </summary>
        private void SaveItemObjectives()
        {
            var level = levelList.level;

            level.typeWinningConditions.Clear();
            for (int i = 0; i < _typeSpriteMap.Count; i++)
            {
                var objective = view.GetItemObjective(i);
                if (objective > 0)
                {
                    var itemPair = _typeSpriteMap[i];
                    level.typeWinningConditions[itemPair.typeId] = objective;
                }
            }
        }

        /// <summary>
        /// blockedCount is reused across iterations but cannot carry over, because TryGetValue
        /// resets it to 0 for a missing companion type.
        /// </summary>
        private void InitSkillObjectives()
        {
            int blockedCount = 0;
            ILevel level = levelList.level;
            for (int i = 0; i < _skillObjectives.Count; i++)
            {
                CompanionTypeId companionType = _skillObjectives[i];
                level.skillWinningConditions.TryGetValue(companionType, out blockedCount);
                view.AddSkillObjective(i, companionType.ToString(), blockedCount);
            }
        }

        /// <summary>
        /// Like the item objectives, only positive counts survive a save, keyed by companion type
        /// from _skillObjectives[i].
        /// </summary>
        private void SaveSkillObjectives()
        {
            var level = levelList.level;
            level.skillWinningConditions.Clear();
            for (int i = 0; i < _skillObjectives.Count; i++)
            {
                var objective = view.GetSkillObjective(i);
                if (objective > 0)
                {
                    CompanionTypeId companionType = _skillObjectives[i];
                    level.skillWinningConditions[companionType] = objective;
                }
            }
        }

        private void InitScoreObjectives()
        {
            var level = levelList.level;
            view.minScore = level.minScoreWinningCondition;
        }

        /// <summary>
        /// This helper and InitMoveOverObjective both copy movesOver into the view, and Init calls
        /// both.
        /// </summary>
        private void InitMovesOver()
        {
            var level = levelList.level;
            view.movesOver = level.movesOver;
        }

        private void InitMoveOverObjective()
        {
            var level = levelList.level;
            view.movesOver = level.movesOver;
        }

        private void SaveScoreObjectives()
        {
            var level = levelList.level;
            level.minScoreWinningCondition = view.minScore;
        }

        private void SaveMovesOverObjectives()
        {
            var level = levelList.level;
            level.movesOver = view.movesOver;
        }

        /// <summary>
        /// The three view toggles are the inverse of membership in preventItems: a checked box
        /// means the item is not prevented.
        /// </summary>
        private void InitSuperGemHandling()
        {
            var level = levelList.level;
            view.merging = level.superMergingEnabled;
            view.bombs = !level.preventItems.Contains(ItemTypeId.Bomb);
            view.bullets = !level.preventItems.Contains(ItemTypeId.Bullet);
            view.rainbows = !level.preventItems.Contains(ItemTypeId.Rainbow);
        }

        private void SaveSuperGemHandling()
        {
            var level = levelList.level;
            level.superMergingEnabled = view.merging;
            // Clearing first means preventItems ends up holding only Bomb, Bullet or Rainbow. Any
            // other type stored there before is removed on save.
            level.preventItems.Clear();
            if (!view.bombs)
            {
                level.preventItems.Add(ItemTypeId.Bomb);
            }
            if (!view.bullets)
            {
                level.preventItems.Add(ItemTypeId.Bullet);
            }
            if (!view.rainbows)
            {
                level.preventItems.Add(ItemTypeId.Rainbow);
            }
        }

        /// <summary>
        /// The order is the color's position in colorSpawningOrder, or -1 when the color is not in
        /// the order.
        /// </summary>
        private void InitColorOrder()
        {
            var level = levelList.level;
            var allColors = colors.allColors;
            int i = 0;
            foreach (var color in allColors)
            {
                String spriteId = colors.GetSpriteId(color);
                var order = -1;
                if (level.colorSpawningOrder.Contains(color))
                {
                    order = level.colorSpawningOrder.IndexOf(color);
                }
                view.AddColorOrder(i, spriteId, order, color);
                i++;
            }
        }

        /// <summary>
        /// Rows with an order of -1 or below are skipped. The rest are keyed by order, and a later
        /// color with the same order replaces an earlier one. The order list is then rebuilt from 0
        /// upward and stops at the first missing number. For example, B=0 and A=1 gives [B,A], but
        /// orders 0 and 2 keep only the color at 0.
        /// </summary>
        private void SaveColorOrder()
        {
            var level = levelList.level;
            var allColors = colors.allColors;
            level.colorSpawningOrder.Clear();
            int i = 0;
            Dictionary<int, ColorId> colorMap = new Dictionary<int, ColorId>();
            foreach (var color in allColors)
            {
                var order = view.GetColorOrder(i);
                if (order > -1)
                {
                    colorMap[order] = color;
                }
                i++;
            }
            for (i = 0; i < colorMap.Count; i++)
            {
                if (colorMap.ContainsKey(i))
                {
                    level.colorSpawningOrder.Add(colorMap[i]);
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Saves first so the calculation sees the current view values. It then updates objectives,
        /// derives the star thresholds from the saved level, and calls Init last so the view shows
        /// the changed thresholds.
        /// </summary>
        private void OnCalculateMasteryValues()
        {
            SaveSettings();
            updateItemObjectiveSettings.Dispatch();
            UpdateMinimumStars();
            Init();
        }

        /// <summary>
        /// Same save, update and reload sequence as OnCalculateMasteryValues, but the star
        /// thresholds are left untouched.
        /// </summary>
        private void OnCalculateObjectiveValues()
        {
            SaveSettings();
            updateItemObjectiveSettings.Dispatch();

            Init();
        }

        /// <summary>
        /// Adds the drop and dirt objective counts to the hitpoints returned by the calculate
        /// signal, then scales by settings.scoreObjectiveLayer. For example, Drop1=5, Dirt=10 and
        /// 20 hitpoints at a layer value of 100 gives 100 * (20 + 15) = 3500.
        /// </summary>
        private Int32 GetScoreForObjectives()
        {
            var dirtAndDiamondLayerValue = 0;
            foreach (var kvp in levelList.level.typeWinningConditions)
            {
                var itemId = kvp.Key;
                var count = kvp.Value;
                if (itemId == ItemTypeId.Drop1
                    || itemId == ItemTypeId.Drop2
                    || itemId == ItemTypeId.Drop3
                    || itemId == ItemTypeId.Dirt)
                {
                    dirtAndDiamondLayerValue += count;
                }
            }
            // Dirt is taken out of typeWinningConditions while the signal runs, so the handler
            // does not see it. It is put back afterwards only when its count was positive.
            var removeDirtObjective = 0;
            if (levelList.level.typeWinningConditions.TryGetValue(ItemTypeId.Dirt, out removeDirtObjective))
            {
                levelList.level.typeWinningConditions.Remove(ItemTypeId.Dirt);
            }

            var returnValue = new ReturnValue<int>();
            calculateObjectiveHitpoints.Dispatch(returnValue);
            if(removeDirtObjective > 0)
            {
                levelList.level.typeWinningConditions[ItemTypeId.Dirt] = removeDirtObjective;
            }
            return settings.scoreObjectiveLayer  * (returnValue.value + dirtAndDiamondLayerValue);
        }

        /// <summary>
        /// Returns the larger of two estimates, combo play over all moves and clearing the color
        /// objectives. For example, comboMinLength 3, scoreComboItem 10 and 20 moves give 3*3*10*20
        /// = 1800, while 50 objective gems give 50*3*10 = 1500, so the result is 1800.
        /// </summary>
        private Int32 GetScoreForGems()
        {
            var level = levelList.level;
            var comboMinLength = settings.comboMinLength;
            var comboAmount = comboMinLength * comboMinLength * settings.scoreComboItem;
            var comboScoreMultiplier = comboAmount * level.maxMoves;

            var gemAmount = 0;
            foreach (var colorWinningCondition in level.colorWinningConditions)
            {
                gemAmount += colorWinningCondition.amount;
            }

            var scorePerGem = comboMinLength * settings.scoreComboItem;
            var gemScoreMultiplier = gemAmount * scorePerGem;
            return Math.Max(comboScoreMultiplier, gemScoreMultiplier);
        }

        /// <summary>
        /// Pads starThresholds to three entries with zeros, so indexes 0 to 2 below are valid.
        /// </summary>
        private void UpdateMinimumStars()
        {
            var level = levelList.level;
            for (int i = level.starThresholds.Count; i < 3; i++)
            {
                level.starThresholds.Add(0);
            }

            var objectiveScore = GetScoreForObjectives();
            var gemsScore = GetScoreForGems();
            var gemValue = gemsScore + objectiveScore;
            // Integer division drops the remainder, e.g. 5300 becomes 5000.
            gemValue = (gemValue / 1000) * 1000; // round to thousands
            level.starThresholds[0] = gemValue;

            // Raises each later threshold to at least the one before it, so they never decrease.
            // For example, [5000, 4000, 9000] becomes [5000, 5000, 9000].
            for (Int32 i = 1; i < 3; i++)
            {
                if (level.starThresholds[i] < level.starThresholds[i - 1])
                {
                    level.starThresholds[i] = level.starThresholds[i - 1];
                }
            }
        }
    }
}
