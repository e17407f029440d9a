/*
 * A companion skill that picks up to param_1 board cells and sends flying specials there, using
 * the '|'-separated types from param_3. Which cells come first depends on the level. With a boss,
 * the pool of normal gems is searched for cells next to bosses, then next to treasure boxes, then
 * random gems. Without a boss, gems north or south of winning-condition targets (by type, else by
 * color) come first; type levels also add destructible blockers in treasure box columns, and the
 * rest of the pool follows. The chosen indices go to AddFlyAnimation, and the follow-up phase is
 * the boost render phase rather than handle items.
 */
using UnityEngine;
using strange.extensions.command.impl;
using Alsanor.Utils;
using System.Collections.Generic;
using Entitas;
using System.Linq;

namespace Alsanor.Hex4
{
    #region BombBoss

    /// <summary>
    /// Placement skill whose target selection all happens in InitSpecial; the index-based
    /// AddSpecial hook only triggers it.
    /// </summary>
    public class ActivateSkillBombBossCompanion : SkillPlaceSpecialCompanion
    {
        #region implemented abstract members of BaseCompanion

        /// <summary>
        /// The given index is ignored; InitSpecial is called with no entity and picks its own
        /// targets, and skillType is set only after that call returns.
        /// </summary>
        protected override void AddSpecial(int index)
        {
            InitSpecial(null, 0);
            skillType = CompanionTypeId.S_BombBoss;
        }
        protected override void InitSpecial(Entity entity, int index)
        {
            // Skill data is looked up by the companion's skill id: param_1 is the number of
            // targets and param_3 lists the special types.
            var tmpSkillData = skillDic.getSkillByID(companion.skillID);
            var count = tmpSkillData.param_1;
            var types = tmpSkillData.param_3.Trim().Split('|');

			// i and j are reused as scratch loop and index variables by every search below.
			int i = 0, j = 0;

            if (level.hasBoss){
                // Candidate pool: items with an ItemColor component, filtered by GetNormalGems;
                // each pick is removed from it so no cell is chosen twice.
                var items = board.FindItemsWithComponent(LayerId.Items, CId.ItemColor);
                var normalGemIndexs = new List<int>();
                GetNormalGems(items, normalGemIndexs);
                var returns = new List<int>();
                bool reachedCount = false;

                // 爆弹先找老虎头
                var bosses = board.FindItemsWithComponent(LayerId.Items, CId.HittableBoss);
                // Bosses are visited in the order the board returns them, and each boss's
                // neighbors are taken until the count is reached, so early bosses can claim every
                // target.
                foreach (var item in bosses)
                {
                    if (reachedCount)
                    {
                        break;
                    }
                    var bPosition = item.GetComponent<BoardPosition>(CId.BoardPosition);
                    if (bPosition != null)
                    {
                        var neighbors = board.GetNeighborIndices(bPosition.index);
                        for (i = 0; i < neighbors.Count; i++)
                        {
                            j = neighbors[i];
                            if (normalGemIndexs.Contains(j) && !returns.Contains(j))
                            {
                                returns.Add(j);
                                normalGemIndexs.Remove(j);
                                if (returns.Count >= count)
                                {
                                    reachedCount = true;
                                    break;
                                }
                            }
                        }

                    }
                }

                // 再找宝箱
                if (!reachedCount)
                {
                    var boxs = board.FindItemsWithComponent(LayerId.Items, CId.HittableTreasureBox);
                    foreach (var item in boxs)
                    {
                        if (reachedCount)
                        {
                            break;
                        }
                        var bPosition = item.GetComponent<BoardPosition>(CId.BoardPosition);
                        if (bPosition != null)
                        {
                            var neighbors = board.GetNeighborIndices(bPosition.index);
                            for (i = 0; i < neighbors.Count; i++)
                            {
                                j = neighbors[i];
                                if (normalGemIndexs.Contains(j) && !returns.Contains(j))
                                {
                                    returns.Add(j);
                                    normalGemIndexs.Remove(j);

                                    if (returns.Count >= count)
                                    {
                                        reachedCount = true;
                                        break;
                                    }
                                }
                            }

                        }
                    }
                }
                // Random fill of the remainder, e.g. count 5 with 2 cells found near bosses and
                // boxes draws 3 random cells from the pool; if the pool runs out first, fewer than
                // count are returned.
                if (!reachedCount && returns.Count < count)
                {
                    while (normalGemIndexs.Count > 0)
                    {
                        i = UnityEngine.Random.Range(0, normalGemIndexs.Count);
                        j = normalGemIndexs[i];

                        returns.Add(j);
                        normalGemIndexs.Remove(j);
                        if (returns.Count >= count)
                        {
                            break;
                        }
                    }
                }

                AddFlyAnimation(returns,types);

            }
            else
            {
                //如果没有老虎头则尝试爆弹水果和宝箱，最后爆弹一般宝石（排除范围性道具）
                List<int> returns = new List<int>();

                // Type conditions take precedence; color conditions are only used when the level
                // has no type conditions.
                if (level.typeWinningConditions.Count > 0)
                {
					var items = board.FindItemsWithComponent(LayerId.Items, CId.ItemColor);
					var normalGemIndexs = new List<int>();
					GetNormalGems(items, normalGemIndexs);

                    var typeItemTypes = new List<ItemTypeId>(level.typeWinningConditions.Keys);

                    var typeItemIndicesList = new List<int>();
                    var needCheckIndicesList = new List<int>();
                    board.FindIndicesByTypes(typeItemTypes, typeItemIndicesList);

                    for (i = 0; i < typeItemIndicesList.Count;i++)
                    {
                        var typtItemIndex = typeItemIndicesList[i];

                        // Only the NORTH and SOUTH neighbors of each target are checked; a
                        // neighbor counts if it has an ItemColor, is in the normal pool and is not
                        // already listed.
                        var typeConverteImte = board.GetNeighbor(LayerId.Items, typtItemIndex, BoardNeighbors.NORTH);
                        var value = typeConverteImte.GetComponent<ItemColor>(CId.ItemColor);
                        if (value != null)
                        {
                            var gemIndex = board.GetNeighborIndex(typtItemIndex, BoardNeighbors.NORTH);
                            if (normalGemIndexs.Contains(gemIndex) && !needCheckIndicesList.Contains(gemIndex))
                            {
                                needCheckIndicesList.Add(gemIndex);
                            }
                        }
                        typeConverteImte = board.GetNeighbor(LayerId.Items, typtItemIndex, BoardNeighbors.SOUTH);
                        value = typeConverteImte.GetComponent<ItemColor>(CId.ItemColor);
                        if (value != null)
                        {
                            var gemIndex = board.GetNeighborIndex(typtItemIndex, BoardNeighbors.SOUTH);
                            if (normalGemIndexs.Contains(gemIndex) && !needCheckIndicesList.Contains(gemIndex))
                            {
                                needCheckIndicesList.Add(gemIndex);
                            }
                        }
                    }

                    // Destructible blockers in treasure box columns join the priority list, and
                    // they need not be normal gems.
                    CollectTreasureDropingItem(needCheckIndicesList);
                    var flyIndices = new List<int>();
                    // AddFlyIndices runs twice with the same count: first on the priority list,
                    // then on the pool after the priority cells are removed from it.
                    AddFlyIndices(needCheckIndicesList, flyIndices, count);

                    // Removing the priority cells from the pool keeps the second AddFlyIndices
                    // call from offering them again.
                    for (int l = 0; l < needCheckIndicesList.Count; l++ )
                    { 
                        normalGemIndexs.Remove(needCheckIndicesList[l]);
                    }

                    AddFlyIndices(normalGemIndexs, flyIndices, count);
                    AddFlyAnimation(flyIndices,types);

                }
                else if (level.colorWinningConditions.Count > 0)
                {

					var items = board.FindItemsWithComponent(LayerId.Items, CId.ItemColor);
					var normalGemIndexs = new List<int>();
					GetNormalGems(items, normalGemIndexs);

                    var targetColorInidces = new List<ColorId>();
                    // Merges the colors of all color conditions into one distinct list, e.g.
                    // conditions {Red, Blue} and {Blue, Green} give Red, Blue, Green.
                    for (i = 0; i < level.colorWinningConditions.Count; i++)
                    {
                        var colorCondition = level.colorWinningConditions[i];
                        foreach (var ncolor in colorCondition.colors)
                        {
                            if (!targetColorInidces.Contains(ncolor))
                            {
                                targetColorInidces.Add(ncolor);
                            }
                        }
                    }


                    var typeItemIndicesList = new List<int>();
                    var needCheckIndicesList = new List<int>();
                    board.FindIndicesByColors(targetColorInidces, typeItemIndicesList);

                    for (i = 0; i < typeItemIndicesList.Count; i++)
                    {
                        var typtItemIndex = typeItemIndicesList[i];

                        var typeConverteImte = board.GetNeighbor(LayerId.Items, typtItemIndex, BoardNeighbors.NORTH);
                        var value = typeConverteImte.GetComponent<ItemColor>(CId.ItemColor);
                        if (value != null)
                        {
                            var gemIndex = board.GetNeighborIndex(typtItemIndex, BoardNeighbors.NORTH);
                            if (normalGemIndexs.Contains(gemIndex) && !needCheckIndicesList.Contains(gemIndex))
                            {
                                needCheckIndicesList.Add(gemIndex);
                            }
                        }
                        typeConverteImte = board.GetNeighbor(LayerId.Items, typtItemIndex, BoardNeighbors.SOUTH);
                        value = typeConverteImte.GetComponent<ItemColor>(CId.ItemColor);
                        if (value != null)
                        {
                            var gemIndex = board.GetNeighborIndex(typtItemIndex, BoardNeighbors.SOUTH);
                            if (normalGemIndexs.Contains(gemIndex) && !needCheckIndicesList.Contains(gemIndex))
                            {
                                needCheckIndicesList.Add(gemIndex);
                            }
                        }
                    }

                    var flyIndices = new List<int>();
                    AddFlyIndices(needCheckIndicesList, flyIndices, count);

                    for (int l = 0; l < needCheckIndicesList.Count; l++)
                    {
                        normalGemIndexs.Remove(needCheckIndicesList[l]);
                    }

                    AddFlyIndices(normalGemIndexs, flyIndices, count);
                    AddFlyAnimation(flyIndices,types);


                }
                else{
					// No boss and no winning conditions: targets come only from the normal gem
					// pool.
					var items = board.FindItemsWithComponent(LayerId.Items, CId.ItemColor);
					var normalGemIndexs = new List<int>();
					GetNormalGems(items, normalGemIndexs);
                    var flyIndices = new List<int>();
                    AddFlyIndices(normalGemIndexs, flyIndices, count);
                    AddFlyAnimation(flyIndices,types);
                }
            }
        }

        /// <summary>
        /// For each item with the treasure box component, collects the blockers in its column into
        /// result.
        /// </summary>
        void CollectTreasureDropingItem(List<int> result){
            var treasureBoxIndices = board.FindItemIndicesWithComponent(LayerId.Items, CId.TreasrureBoxID);
            for (int i = 0; i < treasureBoxIndices.Count; i++ ){
                CollectIndicesForDroppable(treasureBoxIndices[i], result);
            } 
        }

        /// <summary>
        /// Scans the cells in the droppable's column with a greater grid y, up to board.height - 1,
        /// and adds each destructible blocker that is not marked stop-destroying and not already
        /// listed.
        /// </summary>
        void CollectIndicesForDroppable(int droppableIndex, List<int> result){

            int x = board.GetGridX(droppableIndex);
            int y = board.GetGridY(droppableIndex);
            for(int h = y + 1; h < board.height; h++){
                int index = board.GetIndex(x,h);
                var item = board.GetItemAt(LayerId.Items, index);
                if (itemHelper.IsDestructableBlocker(index) && !result.Contains(index) && !itemHelper.IsStopDestroying(index))
                {
                    result.Add(index);
                }
            }
        }

        /// <summary>
        /// After this skill the boost render phase is entered in place of the usual handle items
        /// phase.
        /// </summary>
        protected override void EnterHandleItemsPhase()
        {
			phases.Enter(PhaseType.RenderBoostAnimation);
        }

        #endregion
    }

    #endregion

}
