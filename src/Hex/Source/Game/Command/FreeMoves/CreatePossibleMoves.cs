/*
 * Makes sure the board offers swaps by recoloring items. Init lists the colored items that may
 * change color and counts the possible moves already present. Each of numberOfMoves attempts first
 * tries recoloring one item and, if that fails, an item together with a neighbor. Both paths go
 * through HandleColorSwap, which keeps a recolor only if it raises the possible-move count without
 * forming a combo and otherwise restores the color. If the count is still zero afterwards,
 * AddBullet turns a cell into a bullet, and the final count is written to the injected
 * ReturnValue.
 */
using strange.extensions.command.impl;
using System.Collections.Generic;
using Entitas;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    public class CreatePossibleMoves : Command
    {
        [Inject]
        public int numberOfMoves { get; set; }

        [Inject]
        public ReturnValue<int> possibleMoves { get; set; }

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public IRound round { get; set; }

        [Inject]
        public IColors colors { get; set; }

        [Inject]
        public RemoveAndScoreItemSignal removeAndScoreItem { get; set; }

        [Inject]
        public IItemFactory itemFactory { get; set; }

        [Inject]
        public ILevel level { get; set; }

        [Inject]
        public IItemHelper itemHelper { get; set; }

        [Inject]
        public IFindPossibleMovesHelper findPossibleMoves { get; set; }

        [Inject]
        public IFindCombosHelper findCombos { get; set; }

        /// <summary>
        /// Colored items eligible for recoloring, built by Init in board index order and reversed
        /// before every attempt.
        /// </summary>
        private List<Entity> _colorItems = new List<Entity>();
        /// <summary>
        /// Colors seen on the eligible items; each one is tried as a replacement color.
        /// </summary>
        private IList<ColorId> _colors = new List<ColorId>();
        /// <summary>
        /// Reused buffer: HandleColorSwap clears and refills it on every trial, so after Init it no
        /// longer holds the board-wide list.
        /// </summary>
        private IList<PossibleMove> _possibleMoves = new List<PossibleMove>();

        private IList<Combo> _combos = new List<Combo>();
        /// <summary>
        /// Possible-move count that a new recolor must exceed. It starts as the board-wide count
        /// from Init and rises to _possibleMovesCreatedAmount after each success.
        /// </summary>
        private int _possibleMovesAmount;
        private int _possibleMovesCreatedAmount;
        /// <summary>
        /// Reused list of recolored cell indices; HandleColorSwap appends the item it recolors.
        /// </summary>
        private List<int> _itemsChanged = new List<int>();


        public override void Execute()
        {
            Init();
            for (int count = 0; count < numberOfMoves; count++)
            {
                // Alternates the scan direction: with colored items at cells 2, 5 and 9, the first
                // attempt tries 9, 5, 2 and the second tries 2, 5, 9.
                _colorItems.Reverse();
                bool possibleMoveCreated = CreateSingleSwapMove();
                if (!possibleMoveCreated)
                {
                    possibleMoveCreated = CreateDoubleSwapMove();
                }

                if (possibleMoveCreated)
                {
                    // A failed attempt leaves the amount unchanged, and the next attempt scans in
                    // the other direction.
                    _possibleMovesAmount = _possibleMovesCreatedAmount;
                }
            }

            // Reached when the board had no possible move and no recolor produced one, including
            // the case where numberOfMoves is 0.
            if (_possibleMovesAmount == 0)
            {
                if (AddBullet())
                {
                    _possibleMovesAmount = 1;
                }
                else
                {
                    Log.Info("CREATE MOVE : COLOR ITEMS COUNT = " + _colorItems.Count);
                    Log.Warning("FAILED TO CREATE POSSIBLE MOVE [" + level.name + "]", string.Empty);
                }
            }

            // Reports how many possible moves exist, not how many were created.
            possibleMoves.value = _possibleMovesAmount;
        }

        private void Init()
        {
            _colorItems.Clear();
            _colors.Clear();
            for (int i = 0; i < board.count; i++)
            {
                var item = board.GetItemAt(LayerId.Items, i);
                var colorComponent = item.GetComponent<ItemColor>(CId.ItemColor);
                // Climbing and NoChangeColor items are left out, so this command never alters
                // their color.
                if (colorComponent != null && !item.HasComponent(CId.Climbing) && !item.HasComponent(CId.NoChangeColor))
                {
                    _colorItems.Add(item);
                    _colors.Ensure(colorComponent.id);
                }
            }

            _possibleMoves.Clear();
            findPossibleMoves.Execute(_possibleMoves, board.allIndices, false, true);
            _possibleMovesAmount = _possibleMoves.Count;

            // With no eligible items every search finds nothing, and Execute ends in the failure
            // log.
            Log.Assert(_colorItems.Count > 0, "CreatePossibleMove : No swappable color items found", string.Empty);
        }

        /// <summary>
        /// Sets the item to each known color in turn, its own color included. For every colored
        /// neighbor it then tries each color on that neighbor, with both cells listed as changed.
        /// On success the item keeps its new color and is flagged for a view update; if all its
        /// colors fail, it is restored here.
        /// </summary>
        private bool CreateDoubleSwapMove()
        {
            bool possibleMoveCreated = false;
            for (int itemIndex = 0; itemIndex < _colorItems.Count; itemIndex++)
            {
                var item = _colorItems[itemIndex];
                ItemColor colorComponent = item.GetComponent<ItemColor>(CId.ItemColor);
                BoardPosition posComponent = item.GetComponent<BoardPosition>(CId.BoardPosition);
                var colorToDouble = colorComponent.id;
                for (int colorIndex = 0; colorIndex < _colors.Count; colorIndex++)
                {
                    ColorId newColor = _colors[colorIndex];
                    colorComponent.id = newColor;
                    IList<int> neighbors = board.GetNeighborIndices(posComponent.index);
                    for (int neighborIndex = 0; neighborIndex < neighbors.Count; neighborIndex++)
                    {
                        int index = neighbors[neighborIndex];
                        Entity neighbor = board.GetItemAt(LayerId.Items, index);
                        if (_colorItems.Contains(neighbor))
                        {
                            for (int colorIndex2 = 0; colorIndex2 < _colors.Count; colorIndex2++)
                            {
                                ColorId secondColor = _colors[colorIndex2];
                                _itemsChanged.Clear();
                                _itemsChanged.Add(posComponent.index);
                                possibleMoveCreated = HandleColorSwap(neighbor, secondColor, _itemsChanged);
                                if (possibleMoveCreated)
                                {
                                    break;
                                }
                            }
                        }
                        if (possibleMoveCreated)
                        {
                            break;
                        }
                    }
                    if (possibleMoveCreated)
                    {
                        break;
                    }
                }
                if (possibleMoveCreated)
                {
                    item.EnsureComponent(CId.UpdateViewColor);
                    break;
                }
                else
                {
                    colorComponent.id = colorToDouble;
                }
            }
            return possibleMoveCreated;
        }

        /// <summary>
        /// Tries every other color on each item and stops at the first recolor that HandleColorSwap
        /// accepts.
        /// </summary>
        private bool CreateSingleSwapMove()
        {
            bool possibleMoveCreated = false;
            for (int itemIndex = 0; itemIndex < _colorItems.Count; itemIndex++)
            {
                var item = _colorItems[itemIndex];
                ItemColor colorComponent = item.GetComponent<ItemColor>(CId.ItemColor);
                for (int colorIndex = 0; colorIndex < _colors.Count; colorIndex++)
                {
                    ColorId newColor = _colors[colorIndex];
                    if (colorComponent.id == newColor)
                    {
                        continue;
                    }
                    _itemsChanged.Clear();
                    possibleMoveCreated = HandleColorSwap(item, newColor, _itemsChanged);
                    if (possibleMoveCreated)
                    {
                        break;
                    }
                }
                if (possibleMoveCreated)
                {
                    break;
                }
            }
            return possibleMoveCreated;
        }

        /// <summary>
        /// Appends this item's index to itemsChanged. The neighbors of every changed cell, plus the
        /// changed cells themselves, are then searched for possible moves.
        /// </summary>
        private bool HandleColorSwap(Entity item, ColorId newColor, List<int> itemsChanged)
        {
            bool possibleMoveCreated = false;
            ItemColor colorComponent = item.GetComponent<ItemColor>(CId.ItemColor);
            var oldColor = colorComponent.id;
            colorComponent.id = newColor;

            int index = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
            itemsChanged.Add(index);

            List<int> affectedIndices = new List<int>();
            for (int listIndex = 0; listIndex < itemsChanged.Count; listIndex++)
            {
                var affectedIndex = itemsChanged[listIndex];
                IList<int> neighborIndices = board.GetNeighborIndices(affectedIndex);
                affectedIndices.AddRange(neighborIndices);
                affectedIndices.Add(affectedIndex);// next check should also include changed indices
            }
            // Overlapping neighborhoods leave duplicates in the sorted list, and they are passed
            // on as they are.
            affectedIndices.Sort();

            _possibleMoves.Clear();
            findPossibleMoves.Execute(_possibleMoves, affectedIndices, false, false);

            // Example: with an amount of 0, recoloring the item at cell 10 lets the search find 1
            // move. Since 1 > 0 the trial continues, and if it is accepted, the next trial must
            // find more than 1.
            if (_possibleMoves.Count > _possibleMovesAmount)
            {
                _combos.Clear();
                // The changed cells must not already form a combo; otherwise the recolor would
                // make a match rather than a move.
                findCombos.Execute(_combos, itemsChanged, true);
                if (_combos.Count == 0)
                {
                    item.EnsureComponent(CId.UpdateViewColor);
                    possibleMoveCreated = true;
                    _possibleMovesCreatedAmount = _possibleMoves.Count;
                }
            }
            // Only this item is restored here; in a double swap the first item's color is restored
            // by the caller.
            if (!possibleMoveCreated)
            {
                colorComponent.id = oldColor;
            }
            return possibleMoveCreated;
        }

        /// <summary>
        /// Fallback that removes the first colored item having an unblocked colored neighbor,
        /// without spawning a replacement. Whatever entity then sits at that cell is turned into a
        /// bullet.
        /// </summary>
        private bool AddBullet()
        {
            bool bulletAdded = false;
            var found = FindNeighboredItem();
            if (found != null)
            {
                int index = found.GetComponent<BoardPosition>(CId.BoardPosition).index;
                removeAndScoreItem.Dispatch(found, new RemoveAndScoreItem.Options() { removeView = true, spawnItem = false });
                Entity bullet = board.GetItemAt(LayerId.Items, index);
                itemFactory.InitBullet(bullet, index);
                board.SetItemAt(LayerId.Items, bullet, index, false);
                bulletAdded = true;
            }
            return bulletAdded;
        }

        private Entity FindNeighboredItem()
        {
            int count = _colorItems.Count;
            Entity item = null;
            for (int itemIndex = 0; itemIndex < count; itemIndex++)
            {
                item = _colorItems[itemIndex];
                int index1 = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
                if (itemHelper.IsBlocked(index1))
                {
                    continue;
                }
                // Only later items are checked as partners, so each pair is tested once and the
                // earlier item of the pair is returned.
                for (int neighborIndex = itemIndex + 1; neighborIndex < count; neighborIndex++)
                {
                    Entity neighbor = _colorItems[neighborIndex];
                    int index2 = neighbor.GetComponent<BoardPosition>(CId.BoardPosition).index;
                    if (board.AreNeighbors(index1, index2) && !itemHelper.IsBlocked(index2))
                    {
                        return item;
                    }
                }
            }
            return null;
        }

    }
}
