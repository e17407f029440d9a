/*
 * Models a staggered-column grid of width × height cells stored as flat indices (index = y * width
 * + x), with one entity slot per cell on each LayerId layer. Init must run first: it sets the
 * size, rebuilds the index and screen-order lists, allocates empty layers and clears the cached
 * search results. Reads go through GetItemAt, which returns a shared sentinel entity for empty or
 * out-of-range slots, so the searches can call component checks without null tests. Neighbour
 * queries and directional walks read neighborDirectionMap, directionNeighborMap and
 * neighborsIndices, which are assigned from outside and not built here. The geometry helpers turn
 * indices into screen positions in which odd columns sit half a cell higher than even ones.
 */
namespace Alsanor.Hex4
{
    using Alsanor.Hex4;

    using System;
    using System.Collections;
    using System.Collections.Generic;

    using UnityEngine;

    using Entitas;

    public class Board : IBoard
    {
        public Board()
        {
        }

        public int width { get; private set; }

		public int height { get; private set; }

		public int count { get; private set; }

		public int scrollOffset { get; set; }

        public IList<int> allIndices { get; private set; }
        public IList<int> allNormalGemIndices
		{
			get
			{
				return this._allNormalGemIndices;
			}
		}
        public IList<int> allIndicesByScreenPositionBottomRightToTop { get; private set; }
        public IList<int> allIndicesByScreenPositionBottomLeftToTop { get; private set; }

		// dictionary { neighbor index : direction } of an index
		public IList<IDictionary<int, int>> neighborDirectionMap { get; set; }
		// dictionary { direction : neighbor index } of an index
		public IList<IDictionary<int, int>> directionNeighborMap { get; set; }
		/// <summary>
		/// Per-index list of neighbour indices, read by GetNeighborIndices and the radius search.
		/// Init leaves it untouched, so it must be assigned before either is called.
		/// </summary>
		public IList<IList<int>> neighborsIndices { get; set; }

		#region public functions

		/// <summary>
		/// Must run before any layer access, because _layers is only filled here. The sentinel gets
		/// its None component first, so GetItemAt can hand it out as soon as the layers exist.
		/// </summary>
		public void Init(int w, int h)
		{
			this._nonItem.EnsureComponent(CId.None);
			this.width = w;
			this.height = h;
			this.count = this.width * this.height;

			// The old list is cleared before being dropped, so anyone still holding the previous
			// reference sees it empty rather than holding stale indices.
			if(this.allIndices != null)
			{
				this.allIndices.Clear();
				this.allIndices = null;
			}
			this.allIndices = new List<int>();
			this._allNormalGemIndices.Clear();
			for(int i = 0; i < this.count; ++i)
			{
				this.allIndices.Add(i);
			}

            this.CalculateAllIndicesByScreenPositionReversed();

            this._layerIds.Clear();
            this._layers.Clear();
            // One layer is added per enum value, in Enum.GetValues order, and each starts with
            // count nulls. GetItemsOn indexes _layers by the enum's integer value, so the LayerId
            // values must match their positions here.
            foreach (LayerId idx in System.Enum.GetValues(typeof(LayerId)))
            {
                  this._layerIds.Add(idx);
                  List<Entity> layer = new List<Entity>();
                  for (int i = 0; i < this.count; ++i)
                  {
                        layer.Add(null);
                  }
                  this._layers.Add(layer);
            }
			// Cached index lists belong to the previous board, so they are dropped on every
			// re-init.
			this._fixedItemList.Clear();
		}

		/// <summary>
		/// Builds two screen-ordered traversals that walk rows from the last row (bottom on screen)
		/// up. Right-to-left order with width 4, height 2 gives 7,5,6,4,3,1,2,0: in each row, odd
		/// columns are visited first and then even columns, both descending. Left-to-right order
		/// with the same size gives 4,6,5,7,0,2,1,3: even columns ascending, then odd columns
		/// ascending.
		/// </summary>
		private void CalculateAllIndicesByScreenPositionReversed()
		{
            if (this.allIndicesByScreenPositionBottomRightToTop != null)
			{
				this.allIndicesByScreenPositionBottomRightToTop.Clear();
				this.allIndicesByScreenPositionBottomRightToTop = null;
			}
			this.allIndicesByScreenPositionBottomRightToTop = new List<int>();

			var s = this.count - 1;
			// reverseWidth and reverseWidthRight are the parities of width + 1 and width. They
			// pick the column where a stride of 2 must jump to the other column parity or to the
			// next row.
			var reverseWidth = (this.width + 1) % 2;
			var reverseWidthRight = (this.width) % 2;
			while(s >= 0)
			{
                this.allIndicesByScreenPositionBottomRightToTop.Add(s);
				if(s % this.width == reverseWidth)
				{
					s += this.width - reverseWidth;
				}
				else if(s % this.width == reverseWidthRight)
				{
					s += reverseWidth;
				}
				s -= 2;
			}

			if (this.allIndicesByScreenPositionBottomLeftToTop != null)
			{
				this.allIndicesByScreenPositionBottomLeftToTop.Clear();
				this.allIndicesByScreenPositionBottomLeftToTop = null;
			}
			this.allIndicesByScreenPositionBottomLeftToTop = new List<int>();
			s = this.count - this.width;
			while(s >= 0)
			{
				this.allIndicesByScreenPositionBottomLeftToTop.Add(s);
                if (s % this.width == this.width - 1 - reverseWidth)
				{
					s -= (this.width - reverseWidth);
				}
                else if (s % this.width == this.width - 1 - reverseWidthRight)
				{
					s -= this.width * 2 + reverseWidth;
				}
				s += 2;
			}
		}

		/// <summary>
		/// True only for even columns in the last row. GetScreenY places even columns half a cell
		/// lower than odd ones, so these are the cells that stick out below the bottom edge.
		/// </summary>
		public bool IsInvisible(int index)
		{
			var invisibleStart = this.count - this.width;
			var gridX = index % this.width;
			return index >= invisibleStart && gridX % 2 == 0;
		}

		/// Layer handling

		public int GetIndex(int x, int y)
		{
			return y * this.width + x;
		}

		/// <summary>
		/// No bounds check: an index outside 0..count-1 throws from the list indexer, unlike
		/// GetItemAt.
		/// </summary>
		public void SetItemAt(LayerId layerId, Entity item, int index, bool isCheck = false)
		{
			this.GetItemsOn(layerId)[index] = item;
		}

		/// <summary>
		/// Never returns null. An out-of-range index or an empty slot both give the shared
		/// sentinel, so callers can call HasComponent or GetComponent directly.
		/// </summary>
		public Entity GetItemAt(LayerId layerId, int index)
        {
            var layer = this.GetItemsOn(layerId);
            if(index < 0 || index >= layer.Count)
			{
				return this._nonItem;
			}

            return layer[index] ?? this._nonItem;
		}

		private IList<Entity> GetItemsOn(LayerId layerId)
		{
			return this._layers[(int)layerId];
		}

		/// <summary>
		/// Collects the non-null entries of every layer at this index, in layer order. Unlike
		/// GetItemAt, it indexes the layers directly and does not range-check the index.
		/// </summary>
		public IList<Entity> GetItemsAt(int index)
		{
			var itemList = new List<Entity>();
			for(int i = 0; i < this._layerIds.Count; ++i)
			{
				var item = this._layers[i][index];
				if(item != null)
				{
					itemList.Add(item);
				}
			}
			return itemList;
        }

        /// <summary>
        /// Every layer gets an entry, and empty slots map to the sentinel rather than being left
        /// out.
        /// </summary>
        public IDictionary<LayerId, Entity> GetItemLayerMap(int index)
        {
            var layers = new Dictionary<LayerId, Entity>();
            foreach(LayerId layerId in System.Enum.GetValues(typeof(LayerId)))
			{
				layers[layerId] = this.GetItemAt(layerId, index);
			}
            return layers;
        }

		/// <summary>
		/// Returns the sentinel when the slot was already empty, and the slot is then set to null.
		/// </summary>
		public Entity RemoveItem(LayerId layerId, int index)
		{
			var item = this.GetItemAt(layerId, index);
			this.GetItemsOn(layerId)[index] = null;
			return item;
		}

		// NEIGHBOURS

		public Entity GetNeighbor(LayerId layerId, int index, int dir)
        {
            IDictionary<int, int> neighbours = this.directionNeighborMap[index];
            Entity neighborEntity = this._nonItem;

			if(neighbours.ContainsKey(dir))
			{
				int targetIndex = neighbours[dir];
				neighborEntity = this.GetItemAt(layerId, targetIndex);
			}

            return neighborEntity;
		}

		/// <summary>
		/// -1 means there is no neighbour in that direction. BlockIndexOnDirection and
		/// CollectInDirection stop their walks on that value.
		/// </summary>
		public int GetNeighborIndex(int index, int dir)
		{
            IDictionary<int, int> neighbours = this.directionNeighborMap[index];
            int neighborIndex = -1;
			if(neighbours.ContainsKey(dir))
			{
                neighborIndex = neighbours[dir];
			}
            return neighborIndex;
		}

		public IList<int> GetNeighborIndices(int index)
		{
			return this.neighborsIndices[index];
		}

        public IList<IList<int>> GetNeighborIndicesInRadius(int startIndex, int radius)
		{
			var startIndices = new List<int>();
			startIndices.Add(startIndex);

			return this.GetNeighborIndicesInRadius(startIndices, radius);
		}

		/// <summary>
		/// Breadth-first rings: entry k holds the cells first reached in step k + 1, excluding the
		/// start cells and all earlier rings. The result stops early once a ring comes out empty,
		/// so it can be shorter than radius, and radius 0 gives an empty list. Visited cells are
		/// tracked in a List, so each membership check is linear in the number of cells seen.
		/// </summary>
		public IList<IList<int>> GetNeighborIndicesInRadius(IList<int> startIndices, int radius)
		{
			var retList = new List<IList<int>>();
			var checkedStuffList = new List<int>(startIndices);
			var newStuffList = (IList<int>)startIndices;

			for(int i = 0; i < radius; ++i)
			{
				var tempStuffList = new List<int>();
				for(int n = 0; n < newStuffList.Count; ++n)
				{
					int neighStartIndex = newStuffList[n];
					var neighborIndices = this.neighborsIndices[neighStartIndex];
					for(int j = 0; j < neighborIndices.Count; ++j)
					{
						int entIndex = neighborIndices[j];
						if(!checkedStuffList.Contains(entIndex))
						{
							checkedStuffList.Add(entIndex);
							tempStuffList.Add(entIndex);
						}
					}
				}

				if(tempStuffList.Count == 0)
				{
					break;
				}
				else
				{
					newStuffList = tempStuffList;
					retList.Add(newStuffList);
				}
			}

			return retList;
		}

		/// <summary>
		/// Checks the origin's neighbour → direction map, so the answer depends on how that map was
		/// filled for originIndex.
		/// </summary>
		public bool AreNeighbors(int originIndex, int targetIndex)
		{
            IDictionary<int, int> neighbours = this.neighborDirectionMap[originIndex];
            return neighbours.ContainsKey(targetIndex);
		}

		/// <summary>
		/// Both values are read before either write. An empty slot is read as the sentinel, and
		/// that sentinel, not null, is what gets stored in the other slot.
		/// </summary>
		public void SwapItems(LayerId layerId, int indexA, int indexB)
		{
			var itemA = this.GetItemAt(layerId, indexA);
			var itemB = this.GetItemAt(layerId, indexB);

			this.SetItemAt(layerId, itemA, indexB);
			this.SetItemAt(layerId, itemB, indexA);
		}

		/// <summary>
		/// C# % keeps the sign of the dividend, so a negative index is shifted by width. With width
		/// 4, index -1 gives -1 + 4 = 3.
		/// </summary>
		public int GetGridX(int index)
		{
			var gridX = index % this.width;
            if(gridX < 0)
			{
				gridX += this.width;
			}
            return Mathf.Abs(gridX);
		}

		public int GetGridY(int index)
		{
			// Float division followed by floor rounds negative indices down, so -1 gives -1 rather
			// than 0.
			var gridY = (float)index / (float)this.width;
            return Mathf.FloorToInt(gridY);
		}
        
        public float GetRealScreenX(float x)
		{
			// width / -2 is integer division truncating toward zero. With width 5 it gives -2, so
			// x = 0 maps to -2.
			return x + this.width / -2;            
		}
		public float GetScreenX(float x)
		{
			// Same as GetRealScreenX but on the absolute value of x, so mirrored negative columns
			// land on the positive side.
			return Mathf.Abs(x) + this.width / -2;
		}

		/// <summary>
		/// The stagger only matters for a fractional x. GetScreenPos passes a whole gridX, where x
		/// % 1 is 0. For an odd column, y is reduced by 0.5, which after the negation raises that
		/// column by half a cell. Example with height 8 and gridX 1, gridY 1: y = 0.5, then -(0.5 -
		/// 4) - 1 = 2.5.
		/// </summary>
		public float GetScreenY(float y, float x)
		{
            int gridX = Mathf.FloorToInt(x);

			float stagger = (x % 1) * -0.5f;
			var odd = gridX % 2 == 0;
			if(!odd)
			{
				stagger = -stagger;
				y = y - 0.5f;
			}
			y = y + stagger;

			return -(y + this.height / -2) + SCREEN_Y_OFFSET;
		}

        /// <summary>
        /// Offsets follow the staggered layout: straight north/south moves one unit, and the
        /// diagonals move one column and half a unit up or down. NONE and any unlisted value return
        /// the start position unchanged.
        /// </summary>
        public Vector2 GetScreenPosOfDirection(Vector2 startPos, int direction)
        {
            Vector2 pos;
            pos = new Vector2();
            pos.x = startPos.x;
            pos.y = startPos.y;
            if (BoardNeighbors.NONE == direction)
            {
                  
            }
            else if (BoardNeighbors.NORTH == direction)
            {
                pos.y = pos.y + 1f;
            }
            else if (BoardNeighbors.NORTH_EAST == direction)
            {
                pos.x = pos.x + 1f;
                pos.y = pos.y + 0.5f;
            }
            else if (BoardNeighbors.SOUTH_EAST == direction)
            {
                pos.x = pos.x + 1f;
                pos.y = pos.y - 0.5f;
            }
			else if(BoardNeighbors.SOUTH == direction)
			{
                pos.y = pos.y - 1f;
			}
			else if(BoardNeighbors.SOUTH_WEST == direction)
			{
                pos.x = pos.x - 1f;
                pos.y = pos.y - 0.5f;
			}
			else if(BoardNeighbors.NORTH_WEST == direction)
			{
                pos.x = pos.x - 1f;
                pos.y = pos.y + 0.5f;
			}
            return pos;
        }

        /// <summary>
        /// Works in grid units rather than screen units, giving even columns a +0.5 y offset before
        /// the Euclidean distance. Index 0 (0, 0.5) to index 1 (1, 0) gives √1.25 ≈ 1.118.
        /// </summary>
        public float GetDistance(int indexFrom, int indexTo)
		{
			float gridX, gridY, gridOtherX, gridOtherY;

			gridX = this.GetGridX(indexFrom);
            gridY = this.GetGridY(indexFrom);

            if ((int)gridX % 2 == 0)
            {
                  gridY = gridY + 0.5f;
			}


			gridOtherX = this.GetGridX(indexTo);
            gridOtherY = this.GetGridY(indexTo);

            if ((int)gridOtherX % 2 == 0)
			{
				gridOtherY = gridOtherY + 0.5f;
			}

            var dx = gridX - gridOtherX;
			var dy = gridY - gridOtherY;
			return Mathf.Sqrt(dx * dx + dy * dy);
		}

		/// <summary>
		/// Returns 0 when origin is negative or target is not in origin's neighbour map.
		/// </summary>
		public int GetDirection(int origin, int target)
		{
			int dir = 0;

			if(origin >= 0)
			{
                IDictionary<int, int> neighbours = this.neighborDirectionMap[origin];
                if(neighbours.ContainsKey(target))
				{
					dir = neighbours[target];
				}
			}

			return dir;
		}

		public Vector2 GetScreenPos(int index)
		{
			var gridX = this.GetGridX(index);
			var gridY = this.GetGridY(index);
			var x = this.GetScreenX(gridX);
			var y = this.GetScreenY(gridY, gridX);

			return new Vector2(x, y);
		}

        private Entity GetValidItem(int index, IList<Entity> items)
		{
			if(index >= 0 && index < items.Count)
			{
				return items[index] ?? this._nonItem;
			}

			return this._nonItem;
		}

		/// <summary>
		/// Returns -1 when no cell on that layer has the component. Empty slots are checked through
		/// the sentinel.
		/// </summary>
		public int FindFirstItemIndexWithComponent(LayerId layerId, int cid)
		{
			for(int i = 0; i < this.count; ++i)
			{
				var item = this.GetItemAt(layerId, i);
				if(item.HasComponent(cid)) {
				    return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Appends to result without clearing it. Layers are tried in the order Covers, Items,
		/// Fields, and the first match wins, so each index is added at most once per call.
		/// </summary>
		public void FindIndicesByTypes(List<ItemTypeId> types, List<int> result)
		{
            int i = 0;
            for (i = 0; i < this.count; ++i)
			{
				if(this.GetIndexIfTypeAtLayer(LayerId.Covers, i, types, result))
				{
					continue;
				}

                if (this.GetIndexIfTypeAtLayer(LayerId.Items, i, types, result))
				{
					continue;
				}

                if(this.GetIndexIfTypeAtLayer(LayerId.Fields, i, types, result))
				{
					continue;
				}
			}
		}

        /// <summary>
        /// A missing ItemType component counts as no match.
        /// </summary>
        private bool GetIndexIfTypeAtLayer(LayerId layerId, int index, List<ItemTypeId> types, List<int> result)
		{
            var items = this.GetItemsOn(layerId);
			var item = this.GetValidItem(index, items);
			var itemType = item.GetComponent<ItemType>(CId.ItemType);
			if(itemType != null && types.Contains(itemType.id))
			{
				result.Add(index);
				return true;
			}
			return false;
		}

        private bool GetIndexIfColorAtLayer(LayerId layerId, int index, List<ColorId> colors, List<int> result)
		{            
            var items = this.GetItemsOn(layerId);
			var item = this.GetValidItem(index, items);
			var itemColor = item.GetComponent<ItemColor>(CId.ItemColor);
			if(itemColor != null && colors.Contains(itemColor.id))
			{
				result.Add(index);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only the Items layer is checked, and matches are appended to result.
		/// </summary>
		public void FindIndicesByColors(List<ColorId> colors, List<int> result)
		{
			int i = 0;
			for(i = 0; i < this.count; ++i)
			{
				this.GetIndexIfColorAtLayer(LayerId.Items, i, colors, result);
			}
		}

		public List<int> FindItemIndicesWithComponent(LayerId layerId, int cid)
		{
			var itemIndices = new List<int>();
			for(int i = 0; i < this.count; ++i)
			{
				var item = this.GetItemAt(layerId, i);
				if(item.HasComponent(cid)) {
				   itemIndices.Add(i);
				}
			}
			return itemIndices;
		}


		/// <summary>
		/// Caches the result per component id on first request, keyed by cid alone. A later call
		/// with another layer returns the cached list, and callers receive that same list instance.
		/// The cache lasts until it is cleared or Init runs.
		/// </summary>
		public List<int> FindFixedItemListWithComponent(LayerId layerId, int cid)
		{
			if(this._fixedItemList.ContainsKey(cid))
			{
				
			}
			else
			{
				var itemIndices = this.FindItemIndicesWithComponent(layerId, cid);
				this._fixedItemList[cid] = itemIndices;
			}
			return this._fixedItemList[cid];
		}

		/// <summary>
		/// The layer argument is ignored, because entries are keyed by component id only.
		/// </summary>
		public void ClearFixedItemListWithComponent(LayerId layerId, int cid)
		{
			if(this._fixedItemList.ContainsKey(cid))
			{
				this._fixedItemList.Remove(cid);
			}
		}

		/// <summary>
		/// Same effect as ClearFixedItemListWithComponent.
		/// </summary>
		public void RemvoeFixedItemListWithComponent(LayerId layerId, int cid)
		{
			if(this._fixedItemList.ContainsKey(cid))
			{
				this._fixedItemList.Remove(cid);
			}
		}

		/// <summary>
		/// Lazy: the board is scanned while the caller enumerates, so changes made during
		/// enumeration are seen.
		/// </summary>
		public IEnumerable<Entity> FindItemsWithComponent(LayerId layerId, int cid)
		{
			for(int i = 0; i < this.count; ++i)
			{
				var item = this.GetItemAt(layerId, i);
				if(item.HasComponent(cid)) {
				   yield return item;
				}
			}	
		}

		public Entity FindFirstItemWithComponent(LayerId layerId, int cid)
		{
			for(int i = 0; i < this.count; ++i)
			{
				var item = this.GetItemAt(layerId, i);
				if(item.HasComponent(cid)) {
				   return item;
				}
			}
            // Returns null when nothing matches, unlike GetItemAt, which returns the sentinel.
            return null;
		}

        /// <summary>
        /// Draws random indices from the normal-gem index list without replacement. Cells whose
        /// Covers entry has a type other than None are skipped, and Boss items are not taken. It
        /// returns once num entries are collected, or with fewer when candidates run out. The count
        /// is only checked after an uncovered candidate, so num ≤ 0 still returns after the first
        /// such cell.
        /// </summary>
        public Dictionary<int, Entity> FindRandomItemWithComponent(LayerId layerId, int num)
		{
            Dictionary<int, Entity> items = new Dictionary<int, Entity>();
			if(this._allNormalGemIndices.Count > 0)
			{
					var allIndices = new List<int>();
                    allIndices.AddRange(this._allNormalGemIndices);
					while(allIndices.Count > 0)
					{
						var index = UnityEngine.Random.Range(0, allIndices.Count);
                        var tempCover = this.GetItemAt(LayerId.Covers, allIndices[index]);
                        var tempType = tempCover.GetComponent<ItemType>(CId.ItemType);
						if(tempType == null || tempType.id == ItemTypeId.None)
						{
							var tempItem = this.GetItemAt(layerId, allIndices[index]);
							if(!tempItem.HasComponent(CId.Boss))
							{
								items[allIndices[index]] = this.GetItemAt(layerId, allIndices[index]);
							}
							if(items.Keys.Count >= num)
							{
								return items;
							}
						}
                        allIndices.RemoveAt(index);
					}
			}
            return items;
		}

		/// <summary>
		/// Passes all requested ids to HasComponents for each cell of the layer. The id list is
		/// converted to an array once per cell.
		/// </summary>
		public List<Entity> FindItemListWithComponent(LayerId layerId, List<int> cids)
		{
			var itemList = new List<Entity>();
			for(int i = 0; i < this.count; ++i)
			{
				var item = this.GetItemAt(layerId, i);
				if(item.HasComponents(cids.ToArray()))
				{
					itemList.Add(item);
				}
			}
			return itemList;
		}

		public List<Entity> FindItemsAtSameRow(int index)
		{
			var items = new List<Entity>();
			// Integer division gives the row, so with width 4, index 6 scans indices 4..7 on the
			// Items layer for entities with Hitpoints.
			var gridY = index / this.width;
			var start = gridY * this.width;
			var end = start + this.width;
			for(int i = start; i < end; ++i)
			{
				var item = this.GetItemAt(LayerId.Items, i);
				if(item != null && item.HasComponent(CId.Hitpoints))
				{
					items.Add(item);
				}
			}
			return items;
		}

		public List<Entity> FindItemsAtSameColumn(int index)
		{
            return null;
		}

		/// <summary>
		/// First cell where no layer holds a SwapBlocking entity and some layer holds a colored,
		/// non-climbing entity. Returns 0 when nothing qualifies, the same value as a match at
		/// index 0.
		/// </summary>
		public int FindFirstCanPlaceSpecial()
		{
			for(int i = 0; i < this.count; ++i)
			{
				var items = this.GetItemsAt(i);
                bool haveSwapBlockItem = false;
                bool haveCanExplosionItem = false;
				foreach (var item in items) {
                    haveSwapBlockItem |= item.HasComponent(CId.SwapBlocking);
                    haveCanExplosionItem |=  (item.HasComponent(CId.ItemColor) && !item.HasComponent(CId.Climbing));
				}
                if(!haveSwapBlockItem && haveCanExplosionItem)
				{
					return i;
				}
			}
			return 0;
		}

		/// <summary>
		/// A cell belongs to the board when its Fields entity has a view component.
		/// </summary>
		public bool IsOnBoard(int index)
		{
			var item = this.GetItemAt(LayerId.Fields, index);
            var view = item.GetComponent<ViewComponent>(CId.ViewComponent);
			if (view != null)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Follows neighbours in one direction until GetNeighborIndex yields -1. The start cell is
		/// only tested when startItemCanBlock is set. It returns the blocker's own BoardPosition
		/// index, or -1 when the blocker has none or no blocker is met.
		/// </summary>
		public int BlockIndexOnDirection(int start, int direction, bool startItemCanBlock = false)
        {
            var index = start;
			while(index >= 0)
			{
                if (index != start || startItemCanBlock)
				{
                    var targetItem = this.GetItemAt(LayerId.Items, index);
					if(targetItem.HasComponent(CId.BlockShootingAndExplosions))
					{
						var boardPosition = targetItem.GetComponent<BoardPosition>(CId.BoardPosition);
						if(boardPosition != null)
						{
							return boardPosition.index;
						}
						return -1;
					}
				}
				index = this.GetNeighborIndex(index, direction);
			}
			return -1;
        }

		/// <summary>
		/// Records every visited index with the direction, but an index already present keeps its
		/// earlier direction. The blocking cell itself is recorded before the walk stops.
		/// </summary>
		public void CollectInDirection(int start, int direction, Dictionary<int, int> dir_indices, bool startItemCanBlock = false)
		{
			int index = start;
			while(index >= 0)
			{
				if(!dir_indices.ContainsKey(index)) {
				    dir_indices[index] = direction;
				}
				if(index != start || startItemCanBlock)
				{
                    var targetItem = this.GetItemAt(LayerId.Items, index);
					if(targetItem.HasComponent(CId.BlockShootingAndExplosions))
					{
					    break;
					}
				}
				index = this.GetNeighborIndex(index, direction);
			}	
		}

		/// <summary>
		/// The forward walk counts a blocker on the start cell; the opposite walk does not.
		/// Direction values are appended, not indices.
		/// </summary>
		public void AddBlockDirs(int startIndex, int dir, List<int> blockDirs) 
		{
			var blockIndex = this.BlockIndexOnDirection(startIndex, dir, true);
			if(blockIndex >= 0)
			{
				blockDirs.Add(dir);
			}

			blockIndex = this.BlockIndexOnDirection(startIndex, BoardNeighbors.OPPOSITE_OF(dir), false);
			if(blockIndex >= 0) 
			{
				blockDirs.Add(BoardNeighbors.OPPOSITE_OF(dir));
			}
		}

		/// <summary>
		/// A slot counts as empty when its Items entity has no ItemType or has the Empty type.
		/// </summary>
		public bool IsEmpty(int index)
        {
            var item = this.GetItemAt(LayerId.Items, index);
            var type = item.GetComponent<ItemType>(CId.ItemType);
			if(type == null)
			{
				return true;
			}

            if(type.id == ItemTypeId.Empty)
			{
				return true;
			}

			return false;
		}

		#endregion

        private const float SCREEN_Y_OFFSET = -1f; //格子垂直偏移
		/// <summary>
		/// Read by FindRandomItemWithComponent. Init only clears it.
		/// </summary>
		private List<int> _allNormalGemIndices = new List<int>();

        /// <summary>
        /// One list per LayerId in enum order, each with count slots, where null means empty.
        /// </summary>
        private IList<IList<Entity>> _layers = new List<IList<Entity>>();

		/// <summary>
		/// Shared sentinel returned for empty or out-of-range slots. It is one instance, so any
		/// change to it is seen by every caller that receives it.
		/// </summary>
		private Entity _nonItem = new Entity(CId.count);

		private IList<LayerId> _layerIds = new List<LayerId>();

		/// <summary>
		/// Cache for FindFixedItemListWithComponent: component id → indices found on first request.
		/// </summary>
		private Dictionary<int, List<int>> _fixedItemList = new Dictionary<int, List<int>>();
	}
}
