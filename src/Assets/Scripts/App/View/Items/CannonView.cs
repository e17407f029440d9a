/*
 * Rotates a cannon sprite about Z to one of six fixed angles and swaps its sprite by colour index,
 * driven by item events. The first Rotate after Initial snaps to the angle at once and reports 0;
 * each later Rotate animates over 0.3 s and reports that time back to the caller.
 */
using System.Collections;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class CannonView : ComponentEventReceiverBase
	{
		private const float ROTATION_DURATION = 0.30F;
        /// <summary>
        /// Indexed directly by the event's "direction" option, so direction must be 0 to 5.
        /// </summary>
        private static readonly float[] _angles = new[] { 0f, -63f, -117f, 180f, -243f, 63f };
	
		public SpriteRenderer spriteRenderer;
		public Sprite[] sprites;

		private int _color;
        private bool _initialized;
	
		public override float OnEvent (ItemEvents.Event itemEvent)
		{
			float duration = 0;
			switch (itemEvent.id)
			{
			case ItemEventId.Initial:
                // Cleared so the next Rotate snaps instead of animating.
                _initialized = false;
                this.transform.rotation = Quaternion.identity;
				break;

            case ItemEventId.UpdateColor:
                _color = (int)itemEvent.options["color"];
                spriteRenderer.sprite = sprites[_color];
				break;

			case ItemEventId.Rotate:
				var direction = (int) itemEvent.options["direction"];
				// Example: after Initial the first Rotate gets 0 and jumps; the second gets 0.30
				// and turns smoothly.
				duration = _initialized ? ROTATION_DURATION: 0.0f;
				StartCoroutine(AnimateRotationCoroutine(_angles[direction], duration));
				_initialized = true;
				break;
			}
			
			return duration;
		}

		private IEnumerator AnimateRotationCoroutine(float targetAngle, float duration)
		{
			var startAngle = transform.rotation.eulerAngles.z;
			var currentTime = 0.0f;
			// With duration 0 the loop never runs and only the final assignment applies.
			while(currentTime < duration)
			{
				// LerpAngle takes the shorter way round, so going from 350 to 0 passes through 360
				// rather than back through 180.
				float angle = Mathf.LerpAngle(startAngle, targetAngle, currentTime / duration);
				transform.rotation = Quaternion.Euler(0, 0, angle);
				currentTime += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
			// Snaps to the exact target, since the last time step can overshoot duration.
			transform.rotation = Quaternion.Euler(0, 0, targetAngle);
		}
	}
}
