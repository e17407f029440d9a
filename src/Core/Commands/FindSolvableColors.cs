/*
 * Fills the injected map with board positions grouped by colour, appending to any lists already
 * there. For each position, the colour of the last coloured entity in its stack wins. The position
 * is left out if ignoreBlockedItems is set and any entity there has SwapBlocking, or if itemHelper
 * reports a cover constraint.
 */
using System.Collections.Generic;
using Entitas;
using Alsanor.Utils;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{

	public class FindSolvableColors : Command
	{
		[Inject]
		public IDictionary<ColorId, IList<int>> map {get;set;}
		
		[Inject]
		public bool ignoreBlockedItems {get;set;}
		
		[Inject]
		public IBoard board {get;set;}
		
		[Inject]
		public IItemHelper itemHelper {get;set;}
		
		public override void Execute()
		{
			for (int i = 0; i < board.count; i++)
			{
				CheckItemsAt(i);
			}
		}

		void CheckItemsAt(int index) 
		{
			IList<Entity> items = board.GetItemsAt(index);
			ColorId color = ColorId.None;
			foreach (Entity item in items)
			{
				if (ignoreBlockedItems && item.HasComponent(CId.SwapBlocking))
				{
					return;
				}

				if (item.HasComponent(CId.ItemColor))
				{
					color = item.GetComponent<ItemColor>(CId.ItemColor).id;
				}
			}
			
			if (itemHelper.IsCoverConstrain(index))
			{
				return;
			}
			
			if (color != ColorId.None) 
			{
				map.EnsureValue(color, typeof(List<int>));
                map[color].Add(index);
			}

		}
	}
}
