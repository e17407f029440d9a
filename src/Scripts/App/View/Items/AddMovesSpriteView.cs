/*
 * After the event delay, sets the sprite to the entry indexed by the event's "addmoves" value.
 * Values outside the list are ignored, and OnEvent always returns 0.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace Alsanor.Hex4
{
	[RequireComponent(typeof(SpriteRenderer))]
	public class AddMovesSpriteView : ComponentEventReceiverBase
	{
		public List<Sprite> sprites = new List<Sprite>();

		private SpriteRenderer _spriteRenderer;

		private void Awake()
		{
			_spriteRenderer = GetComponent<SpriteRenderer>();
		}

		public override float OnEvent (ItemEvents.Event itemEvent)
		{
			if (itemEvent.id == ItemEventId.AddMoves)
			{
				var addMoves = (int)itemEvent.options["addmoves"];
				// With 4 sprites, values 0 to 3 are used and 4 or -1 are ignored.
				if (addMoves >= 0 && addMoves < sprites.Count)
				{
					StartCoroutine(SetSpriteDelayed(addMoves, itemEvent.delay));
				}
			}

			return 0;
		}

		private IEnumerator SetSpriteDelayed(int spriteIndex, float delay)
		{
			yield return new WaitForSeconds(delay);

			_spriteRenderer.sprite = sprites[spriteIndex];
		}
	}
}
