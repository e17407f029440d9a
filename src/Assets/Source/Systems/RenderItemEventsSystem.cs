/*
 * Passes an entity's queued item events to its view, which returns a delay; a positive delay is
 * stored as a finishing-phase delay. The event queue and base delay are then cleared. If the view
 * is null, the function returns early and the events stay queued.
 */
using Entitas;
using UnityEngine;


namespace Alsanor.Hex4
{
	public class RenderItemEventsSystem : Hex4System
	{
		protected override int[] GetTypeIds()
		{			
			return new int[]{ CId.ViewComponent, CId.ItemEvents };
		}

		protected override void Process(Entity item)
		{
			IComponentView view = item.GetComponent<ViewComponent>( CId.ViewComponent ).view;
			if (view == null)
			{
				return;
			}
			
			ItemEvents itemEvents = item.GetComponent<ItemEvents>( CId.ItemEvents );
			
			float delay = 0f;
			delay = view.HandleItemEvents( itemEvents.events );
			if (delay > 0)
			{
				// EnsureComponent reuses any existing delay component, so the latest result
				// replaces an earlier one.
				Delay delayedFinishing = item.EnsureComponent<Delay>( CId.DelayFinishingPhase );
				delayedFinishing.delay = delay;
			}
			item.RemoveComponent(CId.ItemEvents);
			
			item.PreventComponent(CId.ItemEventsBaseDelay);
		}
	}
}
