/*
 * Turns damage on a magnet into deactivation. It removes the Damage, prevents Blocking and
 * SwapBlocking, and queues a Deactivated item event offset by the item's base delay.
 */
using Entitas;
using UnityEngine;


namespace Alsanor.Hex4
{
	public class DeactivateMagnetSystem : Hex4System
	{
		protected override int[] GetTypeIds()
		{			
			return new int[]{ CId.Magnet, CId.Damage };
		}

		protected override void Process(Entity item)
		{
			item.RemoveComponent(CId.Damage);
			item.PreventComponent(CId.Blocking);
			item.PreventComponent(CId.SwapBlocking);
			ItemEvents itemEvents = item.EnsureComponent<ItemEvents>( CId.ItemEvents );
			ItemEvents.Event itemEvent = new ItemEvents.Event{ id = ItemEventId.Deactivated };
			itemEvent.AddBaseDelay(item);
			itemEvents.events.Add(itemEvent);
		}
	}
}
