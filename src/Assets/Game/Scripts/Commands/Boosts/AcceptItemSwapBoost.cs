/*
 * Item swap boost: takes the first two selected board indices and moves each item on the Items
 * layer to the other's cell. Both moves start with the same duration from the settings, and the
 * use is always charged.
 */
using UnityEngine;
using Entitas;

namespace Alsanor.Hex4
{
	public class AcceptItemSwapBoost : AcceptBoost
	{
		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public ISettings settings { get; set; }

		[Inject]
		public MoveItemToSignal moveItemTo { get; set; }

		protected override BoostType boostType{ get{ return BoostType.ItemSwap; }}

		protected override bool ProcessBoost()
		{
			SwapItems(boost.GetSelectionAt(0), boost.GetSelectionAt(1));
			return true;
		}

		/// <summary>
		/// Both items are read before either move is dispatched, so each move sends the original
		/// occupant to the other cell.
		/// </summary>
		private void SwapItems(int originIndex, int targetIndex)
		{
			var origin = board.GetItemAt(LayerId.Items, originIndex);
			var target = board.GetItemAt(LayerId.Items, targetIndex);
			var duration = settings.swapItemBoostMoveDuration;
			moveItemTo.Dispatch(origin, targetIndex, duration, false);
			moveItemTo.Dispatch(target, originIndex, duration, false);
		}
	}
}
