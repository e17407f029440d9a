/*
 * Base command for skill companions that put specials on the board. Execute checks the activated
 * cell, lets InitSpecial turn the Items entity there into the special in place, stores it back,
 * marks the companion activated and enters the item-handling phase. The protected helpers serve
 * subclasses that throw random bombs at several cells. They collect candidate gem cells and pick
 * some at random. Each picked item is stripped and re-created as a bomb at a fixed start cell,
 * then animated flying back to its cell with staggered delays.
 */
using UnityEngine;
using strange.extensions.injector.api;
using System.Collections.Generic;
using System.Linq;
using Entitas;

namespace Alsanor.Hex4
{

    public class SkillPlaceSpecialCompanion: ActivateCompanion
    {
        [Inject]
        public IItemFactory             itemFactory { get; set; }

        [Inject]
        public RemoveAndScoreItemSignal removeAndScoreItem { get; set; }

        [Inject]
        public MoveItemToSignal         moveItemTo { get; set; }

        [Inject]
        public InitItemSignal           initItem { get; set; }

        [Inject]
        public ILevel                   level { get; set; }

        [Inject]
        public ISkillDic                skillDic { get; set; }

        [Inject]
        public IItemHelper              itemHelper { get; set; }

        public override void Execute()
        {
            if (CanPlaceSpecial(activatedIndex))
            {   
                AddSpecial(activatedIndex);
                ActivatedCompanion();
                EnterHandleItemsPhase();
            }        
        }


        protected void CheckKeyLock(Entity item)
        {
            // For a Key item, every Lock cover of the same Lock_Color gets a non-destroying Damage
            // and loses one Lock_Hitpoint, floored at zero by Mathf.Max.
            if (item.HasComponent( CId.Key ) )
            {
                ItemColor keyItemColor = item.GetComponent<ItemColor>(CId.ItemColor);

                ItemColor lockColor = null;
                    
                foreach (Entity lockEntity in board.FindItemsWithComponent(LayerId.Covers, CId.Lock))
                {               
                    lockColor = lockEntity.GetComponent<ItemColor>(CId.Lock_Color);

                    if (lockColor.id == keyItemColor.id)
                    {
                        Damage damage = lockEntity.EnsureComponent<Damage>(CId.Damage);
                        damage.destroy = false;
                        Hitpoints hitpoints = lockEntity.GetComponent<Hitpoints>(CId.Lock_Hitpoints);
                        hitpoints.amount = Mathf.Max(0, hitpoints.amount - 1);
                    }
                }
            }

        }

        protected virtual bool CanPlaceSpecial( int index )
        {
            // The placement rule depends on the companion's skill entry.
            int sID = companion.skillID;
            ISkill companionSkill = skillDic.getSkillByID(sID);

            // Above zero: the cell needs no SwapBlocking entity and at least one entity with
            // ItemColor and neither Climbing nor NoChangeColor. Otherwise only IsBlockingOrGlue is
            // checked, so colorless cells can also qualify.
            if (companionSkill.selection > 0) 
            {
                IList<Entity> items = board.GetItemsAt(index);
                bool blocking = false;
                bool canBeActivated = false;
                foreach (Entity item in items)
                {
                    blocking |= item.HasComponent(CId.SwapBlocking);
                    canBeActivated |= item.HasComponent(CId.ItemColor) && !item.HasComponent(CId.Climbing) &&!item.HasComponent(CId.NoChangeColor);
                }
                return !blocking && canBeActivated;
            } else
            {
                return !itemHelper.IsBlockingOrGlue(index);
            }
        }
        
        /// <summary>
        /// Unlike ActivatePlaceSpecialCompanion, the current item is initialised in place without
        /// first being removed or scored.
        /// </summary>
        protected virtual void AddSpecial( int index )
        {
            Entity item = board.GetItemAt(LayerId.Items, index);

            InitSpecial(item,index);
            board.SetItemAt(LayerId.Items, item, index);
        }

        protected virtual void InitSpecial( Entity item, int index)
        {
            itemFactory.InitNormalGem(item, index, ColorId.Color1);
        }

        /// <summary>
        /// Marks the item PreventScoring before the remove-and-score signal. The entity then found
        /// at the index is stripped of all components and returned as a blank that AddFlyAnimation
        /// rebuilds through initItem.
        /// </summary>
        protected Entity RemoveItem (int index)
        {   
            Entity item = board.GetItemAt(LayerId.Items, index);
            item.EnsureComponent(CId.PreventScoring);

            RemoveAndScoreItem.Options removeItemOption = new RemoveAndScoreItem.Options();
            removeItemOption.removeView = true;
            removeItemOption.spawnItem = false;
            removeAndScoreItem.Dispatch(item, removeItemOption);

            item = board.GetItemAt(LayerId.Items, index);
            item.RemoveAllComponents();

            return item;
        }

        /// <summary>
        /// Moves target to targetIndex over 0.8 s with sine ease-out after delay, using the Moving
        /// component that the move signal sets up. It queues a Throw event with the same delay and
        /// holds the finishing phase for 1 s.
        /// </summary>
        protected void AddMoveAnimation(Entity target, int targetIndex, float delay)
        {   
            Delay delayFinish = target.EnsureComponent<Delay>(CId.DelayFinishingPhase);
            delayFinish.delay = 1.0f;

            moveItemTo.Dispatch(target, targetIndex, 0.8f, false);
            Moving moving = target.GetComponent<Moving>(CId.Moving);
            moving.delay = delay;
            moving.equation = Alsanor.Utils.Equations.SineEaseOut;
            
            ItemEvents itemEvents = target.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event c = new ItemEvents.Event() { id = ItemEventId.Throw, delay = moving.delay };

            itemEvents.events.Add(c);
                
        }

        /// <summary>
        /// Every thrown bomb starts from the board index at coordinates (3, 14).
        /// </summary>
        protected int GetMoveStartIndex()
        {
            return board.GetIndex(3, 14);
        }

        /// <summary>
        /// Staggers throws: bomb 0 starts after 0.3 s, bomb 1 after 0.6 s, bomb 2 after 0.9 s.
        /// </summary>
        protected float GetMoveDelay(int i)
        {
            return 0.3f + i * 0.3f;
        }

        /// <summary>
        /// Draws random entries from allNormalIndexCopy without replacement into normalList until
        /// it holds hitNum or the copy is empty; the copy is consumed. Example: 5 candidates and
        /// hitNum 3 give three distinct picks and leave two in the copy; 2 candidates give only 2
        /// picks.
        /// </summary>
        protected void AddFlyIndices(List<int> allNormalIndexCopy, List<int> normalList, int hitNum)
        {
            int curIndex = 0;
            while (allNormalIndexCopy.Count > 0 && (normalList.Count < hitNum))
            {
                int randomNormalIndex = UnityEngine.Random.Range(0, allNormalIndexCopy.Count);
                curIndex = allNormalIndexCopy[randomNormalIndex];

                if (normalList.Contains(curIndex) == false)
                {
                    normalList.Add(curIndex);
                }
                allNormalIndexCopy.Remove(curIndex);


                //跳出
                if (normalList.Count >= hitNum)
                {
                    return;
                }
            }

        }

        /// <summary>
        /// True only when the item has a BoardPosition, the cell's cover has an ItemType with id 0,
        /// and the Fields entry is absent or has no ItemType.
        /// </summary>
        protected bool IsNormalItem(Entity item)
        {
            BoardPosition boardPosition = item.GetComponent<BoardPosition>(CId.BoardPosition);
            if (boardPosition != null)
            {
                ItemType covertype = null;
                ItemType fieldstype = null;

                Entity cover = board.GetItemAt(LayerId.Covers, boardPosition.index);
                if (cover != null)
                {
                    covertype = cover.GetComponent<ItemType>(CId.ItemType);
                }
                Entity field = board.GetItemAt(LayerId.Fields, boardPosition.index);
                if (field != null)
                {
                    fieldstype = field.GetComponent<ItemType>(CId.ItemType);
                }

                if (covertype != null && covertype.id == 0 && fieldstype == null)
                {
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Adds the index of each entity with BoardPosition, Eatable and ItemColor whose cell is
        /// neither stop-destroying nor no-change-color and whose cover has ItemType id 0. The
        /// Fields layer is not checked here, unlike IsNormalItem.
        /// </summary>
        protected void GetNormalGems(IEnumerable<Entity> normalEneites, List<int> allValidIndices)
        {
            foreach (Entity each in normalEneites)
            {
                BoardPosition boardPosition = each.GetComponent<BoardPosition>(CId.BoardPosition);

                if (boardPosition != null && each.HasComponent(CId.Eatable) && each.HasComponent(CId.ItemColor))
                {
                    if (!itemHelper.IsStopDestroying(boardPosition.index) && !itemHelper.IsNoChangeColor(boardPosition.index))
                    {
                        ItemType covertype = null;
                        Entity cover = board.GetItemAt(LayerId.Covers, boardPosition.index);
                        if (cover != null)
                        {
                            covertype = cover.GetComponent<ItemType>(CId.ItemType);
                        }
                        if (covertype != null && covertype.id == 0 )
                        {
                            allValidIndices.Add(boardPosition.index);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each chosen index, strips the item there and re-initialises that entity as a random
        /// bomb from bomb_str at the start cell. It then animates the bomb back to its own index
        /// and marks it Activated. The list position i, not the board index, sets the delay.
        /// </summary>
        protected void AddFlyAnimation(List<int> flyIndex, string[] bomb_str)
        {
            int startIndex = 0;
            for (int i = 0; i < flyIndex.Count; i++)
            {
                startIndex = flyIndex[i];

                Entity item = RemoveItem(startIndex);

                initItem.Dispatch(item, GetRandomBomb(bomb_str), GetMoveStartIndex(), new InitItemOptionsVO
                {
                    initFromLevelData = false
                });

                AddMoveAnimation(item, startIndex, GetMoveDelay(i));

                item.EnsureComponent<Activated>(CId.Activated);
            }
        }

        protected string GetRandomBomb(string[] bombs)
        {
            // The int overload excludes the upper bound, so the index stays within bombs.
            int choiceIndex = UnityEngine.Random.Range(0, bombs.Length);

            return bombs[choiceIndex];
        }

    }

}
