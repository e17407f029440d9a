/*
 * A board of width by height cells addressed by a single index. It holds one entity per layer at
 * each index and offers neighbor lookups by direction, mapping to screen positions, and searches
 * for items by component, type or color.
 */
using System.Collections.Generic;
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4
{
	public interface IBoard
	{
		int width { get; }
		int height { get; }
		int count { get; }
		int scrollOffset { get; set; }
		IList<int> allIndices { get; }
		IList<int> allNormalGemIndices { get; }
		IList<int> allIndicesByScreenPositionBottomRightToTop { get; }
		IList<int> allIndicesByScreenPositionBottomLeftToTop { get; }
		IList<IDictionary<int, int>> neighborDirectionMap { get; set; }
		IList<IDictionary<int, int>> directionNeighborMap { get; set; }
		IList<IList<int>> neighborsIndices { get; set; }
		void Init(int w, int h);
		bool IsInvisible(int index);
		/// <summary>
		/// GetIndex turns grid coordinates into the single index the other members take, while
		/// GetGridX and GetGridY take an index.
		/// </summary>
		int GetIndex(int x, int y);
		/// <summary>
		/// Callers such as WaitForEndTurnToReplaceSystem set the item's BoardPosition index
		/// themselves before calling SetItemAt; isCheck defaults to false.
		/// </summary>
		void SetItemAt(LayerId layerId, Entity item, int index, bool isCheck = false);
		Entity GetItemAt(LayerId layerId, int index);
		IList<Entity> GetItemsAt(int index);
		Entity RemoveItem(LayerId layerId, int index);
		Entity GetNeighbor(LayerId layerId, int index, int dir);
		int GetNeighborIndex(int index, int dir);
		IList<int> GetNeighborIndices(int index);
		IList<IList<int>> GetNeighborIndicesInRadius(int startIndex, int radius);
		bool AreNeighbors(int originIndex, int targetIndex);
		void SwapItems(LayerId layerId, int indexA, int indexB);
		int GetGridX(int index);
		int GetGridY(int index);
		float GetScreenX(float x);
		float GetScreenY(float y, float x);
		Vector2 GetScreenPosOfDirection(Vector2 startPos, int direction);
		float GetDistance(int indexFrom, int indexTo);
		int GetDirection(int origin, int target);
		Vector2 GetScreenPos(int index);
		int FindFirstItemIndexWithComponent(LayerId layerId, int cid);
		/// <summary>
		/// Both of these write into a result list the caller supplies instead of returning a new
		/// one.
		/// </summary>
		void FindIndicesByTypes(List<ItemTypeId> types, List<int> result);
		void FindIndicesByColors(List<ColorId> colors, List<int> result);
		/// <summary>
		/// EnterSwitcherSystem calls this on the Fields layer to find switcher cells, then reads
		/// the Items layer at the same indices.
		/// </summary>
		List<int> FindItemIndicesWithComponent(LayerId layerId, int cid);
		List<int> FindFixedItemListWithComponent(LayerId layerId, int cid);
		void ClearFixedItemListWithComponent(LayerId layerId, int cid);
		IEnumerable<Entity> FindItemsWithComponent(LayerId layerId, int cid);
		Entity FindFirstItemWithComponent(LayerId layerId, int cid);
		/// <summary>
		/// FindRandomItemWithComponent takes num rather than a component id, and returns entities
		/// keyed by int.
		/// </summary>
		Dictionary<int, Entity> FindRandomItemWithComponent(LayerId layerId, int num);
		List<Entity> FindItemsAtSameRow(int index);
		int FindFirstCanPlaceSpecial();
		bool IsOnBoard(int index);
		void CollectInDirection(int start, int direction, Dictionary<int, int> dir_indices, bool startItemCanBlock = false);
		void AddBlockDirs(int startIndex, int dir, List<int> blockDirs);
	}
}
