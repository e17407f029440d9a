/*
 * Swaps the SpriteRenderer's sprite to the entry indexed by the new hitpoints after each
 * hitpoints-changed event's delay; the renderer is cached in Awake, so events must come after it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	[RequireComponent(typeof(SpriteRenderer))]
	public class HitpointsSpriteView : ComponentEventReceiverBase
	{
		public List<Sprite> sprites = new List<Sprite>();

		SpriteRenderer _spriteRenderer;

		void Awake() 
		{
			_spriteRenderer = GetComponent<SpriteRenderer>();
		}

		public override float OnEvent(ItemEvents.Event itemEvent)
		{
			if(itemEvent.id == ItemEventId.HitpointsChanged) {
				int hitpoints = (int)itemEvent.options["hitpoints"];
				// Out-of-range hitpoints, such as 5 with five sprites or any negative value, leave
				// the sprite as it is.
				if (hitpoints >= 0 && hitpoints < sprites.Count) {
					StartCoroutine(SetSpriteDelayed(hitpoints, itemEvent.delay));
				}
			}
			return 0.0f;
		}

		IEnumerator SetSpriteDelayed(int spriteIndex, float delay) 
		{
			yield return new WaitForSeconds(delay);
			_spriteRenderer.sprite = sprites[spriteIndex];
		}
	}
}
