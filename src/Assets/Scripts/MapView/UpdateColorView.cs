/*
 * On UpdateColor events, swaps the sprite to the one at the event's color index; indexes outside
 * the sprites array are ignored, and the reported duration is always zero.
 */
using UnityEngine;

namespace Alsanor.Hex4{
	 class  UpdateColorView : ComponentEventReceiverBase {

		public SpriteRenderer spriteRenderer;
		public Sprite[] sprites;

		public override float OnEvent (ItemEvents.Event itemEvent)
		{
			float duration = 0;

			switch (itemEvent.id) {
				case ItemEventId.UpdateColor:

					int color = (int)itemEvent.options["color"];
					if(color >=0 && color < sprites.Length)
					{
						spriteRenderer.sprite = sprites[color];
					}

					break;
				default:
					break;
			}
			return duration;
		}
	}
}
