/*
 * Spiral-in animation that also hides a background object when a SpiralIn event with a target
 * arrives, before handing the event to the base behavior.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class SpiralInAnimation_BackgroundField : SpiralInAnimation
	{
		public GameObject background;

		public override float OnEvent(ItemEvents.Event itemEvent)
		{
			if (itemEvent.id == ItemEventId.SpiralIn && itemEvent.options.ContainsKey("targetPosition")) {
				background.SetActive(false);
			}
			return base.OnEvent(itemEvent);
		}
	}
}
