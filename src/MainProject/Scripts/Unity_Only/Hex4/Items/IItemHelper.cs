/*
 * Board queries: per-index checks (blocked, swappable, blocker, empty field, cover, fixed color),
 * per-type counts and lists of items or indices, and per-item checks for kinds of bomb.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
	public interface IItemHelper
	{
		bool IsBlocked(int index);
		bool IsSwappable(int index);
		bool IsDroppable(ItemTypeId id);
		bool IsDestructableBlocker(int index);
		int AmountOnBoard(ItemTypeId id);
		List<Entity> GetItems(ItemTypeId id);
		List<int> GetIndices(ItemTypeId id);
		bool IsBlockingOrGlue(int index);
		bool IsStopDestroying(int index);
		bool IsEmptyField(int index);
		bool IsCoverConstrain(int index);
		bool IsNoChangeColor(int index);
		bool IsStoneBomb(Entity item);
		bool IsCountDownStoneBomb(Entity item);
		bool IsCountDownBomb(Entity item);
	}
}
