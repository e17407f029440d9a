/*
 * Pulls items of the activated item's color toward it. Each swappable item of that color is paired
 * with a swappable Magnetic cell found by a breadth-first search from the activated cell. The item
 * on that cell is removed and scored, the colored item moves onto it, and the vacated cell
 * receives a fresh empty item. When too few Magnetic cells lie near the start, more search start
 * points are taken ring by ring farther out. The command then points the current move at the
 * activated cell and enters the RenderMagneto phase.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.injector.api;
using strange.extensions.signal.api;

namespace Alsanor.Hex4
{
    public class ActivateMagnetoCompanion : ActivateCompanion
    {
        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public IEntityCache repo { get; set; }

        [Inject]
        public ICurrentMove currentMove { get; set; }

        [Inject]
        public MoveItemToSignal moveItemTo { get; set; }

        [Inject]
        public IItemFactory itemFactory { get; set; }

        [Inject]
        public RemoveAndScoreItemSignal removeAndScoreItem { get; set; }

        [Inject]
        public IItemHelper itemHelper { get; set; }




        [Inject]
        public IPassiveSkillDataPerRound_Game passiveSkillDataPerRound_Game { get; set; }

       
        public override void Execute()
        {
            // Runs only on a swappable cell whose item has a color; otherwise nothing is marked or
            // rendered.
            if (itemHelper.IsSwappable(activatedIndex))
            {
                skillType = CompanionTypeId.Magneto;

                ColorId colorId = GetColorId(activatedIndex);
                if (colorId != ColorId.None)
                {
                    MoveItems(colorId);
                    currentMove.target = currentMove.origin = activatedIndex;

                    ActivatedCompanion();
                    passiveSkillDataPerRound_Game.UpdateCompanionFlagSp();
                    phases.Enter(PhaseType.RenderMagneto);				
                }
            }

        }

        /// <summary>
        /// amount is the count of same-color swappable items, the activated one included. Example:
        /// 4 such items and 2 reachable Magnetic cells next to the start give a usable list of the
        /// activated cell plus 2. Overflow start points are then searched until the list reaches 4
        /// or the queue runs out.
        /// </summary>
        private void MoveItems(ColorId colorId)
        {
            IList<int> magneticIndices = CollectMagneticIndices(colorId);
            int amount = magneticIndices.Count;
            var usableIndices = new List<int>();

            FindUsableIndices( amount, activatedIndex, usableIndices );

            if (usableIndices.Count < amount)
            {
                var overflowNeighbors = GetOverflowNeighbors(amount, activatedIndex, usableIndices);
                while (usableIndices.Count < amount && overflowNeighbors.Count > 0)
                {
                    FindUsableIndices(amount, overflowNeighbors.Dequeue(), usableIndices);
                }
            }

            // Indices that are both a source and a destination are dropped from both lists, so an
            // item already in place does not move. The activated cell is always one of them: it is
            // added to usable first and holds the chosen color.
            RemoveUsableMagnetics(usableIndices, magneticIndices);

            // Both lists shrank by the same number and usable never exceeded amount, so usable is
            // never longer than the sources. The i-th remaining source moves to the i-th usable
            // cell, closer cells coming first; sources beyond count stay put.
            int count = usableIndices.Count;
            for (int i = 0; i < count; i++)
            {
                MoveMagneticItem(magneticIndices[i], usableIndices[i]);
            }
        }

        private void RemoveUsableMagnetics(IList<int> usableIndices, IList<int> magneticIndices)
        {
            // Iterates backward so removing from usableIndices does not shift entries not yet
            // visited.
            for (int i = usableIndices.Count -1; i >= 0 ; i--)
            {
                int index = usableIndices[i];
                if(magneticIndices.Contains(index))
                {
                    magneticIndices.Remove(index);
                    usableIndices.Remove(index);
                }
            }
        }

        /// <summary>
        /// Breadth-first flood from startIndex through neighbors that are swappable, Magnetic and
        /// not yet listed, appending each until the list holds maxCount. startIndex itself is added
        /// without those checks. The search only expands through qualifying cells, so Magnetic
        /// cells cut off by other cells are not reached from this start.
        /// </summary>
        private void FindUsableIndices(int maxCount, int startIndex, IList<int> usableIndices)
        {
            if (!usableIndices.Contains(startIndex))
                usableIndices.Add(startIndex);

            var scanList = new Queue<int>();
            scanList.Enqueue(startIndex);

            while (scanList.Count > 0 && usableIndices.Count < maxCount)
            {
                int index = scanList.Dequeue();
                IList<int> nIndices = board.GetNeighborIndices(index);

                foreach (int nIndex in nIndices)
                {
                    if (itemHelper.IsSwappable(nIndex) && IsMagnetic(nIndex) && !usableIndices.Contains(nIndex))
                    {
                        
                        usableIndices.Add(nIndex);
                        // Stops at the target count; the outer while checks the count too, so no
                        // further cell is scanned.
                        if (usableIndices.Count == maxCount)
                            break;
                        scanList.Enqueue(nIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Collects swappable Magnetic cells not yet in usable, ring by ring outward from
        /// startIndex with an unbounded radius, and stops once it holds amount of them. MoveItems
        /// uses each one as the start of another flood.
        /// </summary>
        private Queue<int> GetOverflowNeighbors(int amount, int startIndex, IList<int> usableIndices)
        {
            Queue<int> indexList = new Queue<int>();

            IList<IList<int>> neighborsPerRing = board.GetNeighborIndicesInRadius(startIndex, int.MaxValue);
            for (int i = 0; i < neighborsPerRing.Count; i++)
            {
                IList<int> ringIndices = neighborsPerRing[i];
                for (int j = 0; j < ringIndices.Count; j++)
                {
                    int nIndex = ringIndices[j];
                    if (itemHelper.IsSwappable(nIndex) && IsMagnetic(nIndex) && !usableIndices.Contains(nIndex))
                    {
                        indexList.Enqueue(nIndex);

                        if (indexList.Count >= amount)
                        {
                            return indexList;
                        }
                    }
                }
            }

            return indexList;
        }

        /// <summary>
        /// Order matters: key locks are checked while the destination item still has its
        /// components, that item is removed and scored, the source item moves onto the cell, and
        /// the source cell then gets a newly created empty Items entity.
        /// </summary>
        private void MoveMagneticItem(int magneticIndex, int neighborIndex)
        {
            Entity target = board.GetItemAt(LayerId.Items, neighborIndex);
            CheckKeyLock(target);
            removeAndScoreItem.Dispatch(target, new RemoveAndScoreItem.Options { removeView = true, spawnItem = false });

            Entity magnetic = board.GetItemAt(LayerId.Items, magneticIndex);
            moveItemTo.Dispatch(magnetic, neighborIndex, settings.magnetoCompanionAnimationDuration, false);

            Entity empty = repo.CreateEntity();
            itemFactory.InitEmptyItem(empty, magneticIndex, LayerId.Items);
            board.SetItemAt(LayerId.Items, empty, magneticIndex);
        }


        protected void CheckKeyLock( Entity item )
        {
            // For a Key item, every Lock cover with the same Lock_Color gets a non-destroying
            // Damage and loses one Lock_Hitpoint, floored at zero (1 becomes 0, 0 stays 0). All
            // matching locks are hit, not just the first.
            if (item.HasComponent(CId.Key))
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
                        hitpoints.amount = System.Math.Max(0, hitpoints.amount - 1);
                    }
                }
            }
        }

        /// <summary>
        /// These are the items that get pulled: the whole board's swappable items of the chosen
        /// color, the activated one included.
        /// </summary>
        private IList<int> CollectMagneticIndices(ColorId colorId)
        {
            var indices = new List<int>();

            for (int i = 0; i < board.count; i++)
            {
                if (itemHelper.IsSwappable(i) && GetColorId(i) == colorId)
                {
                    indices.Add(i);
                }
            }

            return indices;
        }

        private bool IsMagnetic(int index)
        {
            Entity item = board.GetItemAt(LayerId.Items, index);
            return item.HasComponent(CId.Magnetic);
        }

        private ColorId GetColorId(int index)
        {
            Entity item = board.GetItemAt(LayerId.Items, index);
            ItemColor color = item.GetComponent<ItemColor>(CId.ItemColor);

            // Colorless items map to None, which Execute treats as having no target.
            return color == null ? ColorId.None : color.id;
        }
    }
}
