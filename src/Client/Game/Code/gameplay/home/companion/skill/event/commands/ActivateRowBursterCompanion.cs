/*
 * Fires the row-burster companion at activatedIndex. CanPutBurster must accept the cell; then
 * DissolveRows hits a band of rows around it, the item gets a RowBurst event, a delayed animation
 * runs over the hit cells, the boss is hit with the same list, and the companion is marked
 * activated before the handle-items phase. A rejected cell changes nothing.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class ActivateRowBursterCompanion : ActivateCompanion
	{
		[Inject]
		public HitCollateralSignal hitCollateral { get; set; }

		[Inject]
		public IAnimationHelper animationHelper { get; set; }

		[Inject]
		public ISettings settings { get; set; }

		[Inject]
		public HitBossSignal hitBoss { get; set; }

		public ActivateRowBursterCompanion()
		{
		}

		public override void Execute()
		{
			if(CanPutBurster(activatedIndex))
			{
				skillType = CompanionTypeId.RowBurster;

				var colorChanger = board.GetItemAt(LayerId.Items, activatedIndex);

				int boardX = board.GetGridX(activatedIndex);
				int boardY = board.GetGridY(activatedIndex);
				List<int> affectedIndices = new List<int>();
				DissolveRows(boardX, boardY, affectedIndices);

				ItemEvents events = colorChanger.EnsureComponent<ItemEvents>(CId.ItemEvents);
				var anim = new ItemEvents.Event();
				anim.id = ItemEventId.RowBurst;
				events.events.Add(anim);


				animationHelper.AddDelayedAnimation(activatedIndex, affectedIndices, settings.bulletAnimationDelay, 0.35f);

				hitBoss.Dispatch(affectedIndices, affectedIndices.Count, true);

				ActivatedCompanion();
				EnterHandleItemsPhase();
			}
		}

		/// <summary>
		/// Hits full rows from y−(half−1) to y+(half−1) and half rows beyond. rowBursterNum 4: half
		/// 2, full rows y and y±1, plus a half row at y−2 for odd x or y+2 for even x.
		/// rowBursterNum 5: full rows y, y±1, half rows y±2.
		/// </summary>
		private void DissolveRows(int x, int y, List<int> affectedIndices, bool onlyEverySecond = false)
		{
			var halfLength = settings.rowBursterNum / 2;

			DissolveRow(x, y, affectedIndices);
			if(settings.rowBursterNum % 2 == 0)
			{
				for(int i = 1; i < halfLength; i++)
				{
					DissolveRow(x, y + i, affectedIndices);
					DissolveRow(x, y - i, affectedIndices);
				}
				if(x % 2 == 1)
				{
					DissolveRow(x, y - halfLength, affectedIndices, true);
				}
				else
				{
					DissolveRow(x, y + halfLength, affectedIndices, true);
				}
			}
			else
			{
				for(int i = 1; i < halfLength; i++)
				{
					DissolveRow(x, y + i, affectedIndices);
					DissolveRow(x, y - i, affectedIndices);
				}
				DissolveRow(x, y + halfLength, affectedIndices, true);
				DissolveRow(x, y - halfLength, affectedIndices, true);
			}
		}

		void DissolveRow(int x, int y, List<int> affectedIndices, bool onlyEverySecond = false)
		{
			// Rows off the board are skipped whole, so near an edge fewer cells are hit.
			if(x < 0 || x >= board.width || y < 0 || y >= board.height)
			{
				return;
			}

			for(int i = 0; i < board.width; i++)
			{
				// Keeps only columns at odd distance from x: x = 2 on width 6 keeps columns 1, 3
				// and 5.
				if(onlyEverySecond && Math.Abs(x - i) % 2 != 1)
				{
					continue;
				}

				var index = board.GetIndex(i, y);
				affectedIndices.Add(index);
				hitCollateral.Dispatch(index, false);
			}
		}

		/// <summary>
		/// Any SwapBlocking entity at the cell vetoes; otherwise at least one entity must carry
		/// ItemColor without Climbing or NoChangeColor.
		/// </summary>
		bool CanPutBurster(int index)
		{
			var items = board.GetItemsAt(index);
			bool hasColored = false;
			bool hasSwapBlocking = false;
			foreach(var item in items)
			{
				hasSwapBlocking |= item.HasComponent(CId.SwapBlocking);
				hasColored |= (item.HasComponent(CId.ItemColor) && !item.HasComponent(CId.Climbing) && !item.HasComponent(CId.NoChangeColor));
			}
			return hasSwapBlocking ? false : hasColored;
		}
	}
}
