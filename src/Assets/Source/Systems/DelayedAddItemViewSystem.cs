/*
 * Counts down an entity's delayed view add by the frame delta. When time runs out, it dispatches
 * the view named by the entity's creation index, clears the delay, and requests screen-position
 * and, for layered items, layer updates. Entities with hitpoints also get a HitpointsChanged event
 * from 0 to their current amount.
 */
using Entitas;
using UnityEngine;
using System.Collections.Generic;


namespace Alsanor.Hex4
{
	public class DelayedAddItemViewSystem : Hex4System
	{
		[Inject]
		public ITimeTicker timeTicker {get; set;}
	
		[Inject]
        public AddViewComponentSignal addViewComponent {get; set;}
		
		protected override int[] GetTypeIds()
		{			
			return new int[]{ CId.DelayedAddItemView  };
		}

		protected override void Process(Entity item)
		{
			DelayedAddItemView delayedAdd = item.GetComponent<DelayedAddItemView>(CId.DelayedAddItemView);
			delayedAdd.timeLeft-= timeTicker.delta;
			// Example: 0.3 left and a delta of 0.5 give -0.2, so the view is added this frame; a
			// remainder of exactly 0 also counts.
			if (delayedAdd.timeLeft <= 0)
			{
				ViewComponent viewComponent = item.GetComponent<ViewComponent>(CId.ViewComponent);
				// The name uses the creation index, unlike AddItemViewSystem, which uses the board
				// index.
				addViewComponent.Dispatch( viewComponent, "" + item.creationIndex);
				item.RemoveComponent( CId.DelayedAddItemView );
				item.EnsureComponent(CId.UpdateScreenPosition);
			
				if (item.HasComponent(CId.Hitpoints))
				{
					int hitpoints = item.GetComponent<Hitpoints>(CId.Hitpoints).amount;
					
					// A start of 0 describes the hitpoints as rising from nothing to the current
					// amount on the new view.
					Dictionary<string, object> itemEventOptions = new Dictionary<string, object>()
					{ {"hitpoints", hitpoints }, {"hitpointsStart", 0 } };
					ItemEvents itemEvents = item.EnsureComponent<ItemEvents>( CId.ItemEvents );
					ItemEvents.Event itemEvent = new ItemEvents.Event{ id = ItemEventId.HitpointsChanged, options = itemEventOptions };
					itemEvents.events.Add(itemEvent);
				}

				if (item.HasComponent(CId.BoardItemLayer))
				{
					item.EnsureComponent(CId.UpdateLayer);
				}
			}
		}
	}
}
