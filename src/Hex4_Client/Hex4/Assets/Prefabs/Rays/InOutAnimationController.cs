/*
 * Plays the configured out clip on the legacy Animation component after a Dissolve event's delay.
 */
using UnityEngine;
using System.Collections;

namespace Alsanor.Hex4
{
	public class InOutAnimationController : ComponentEventReceiverBase
	{
		public AnimationClip outAnimation;

		public override float OnEvent(ItemEvents.Event itemEvent)
		{
			float duration = 0.0f;
			if(itemEvent.id == ItemEventId.Dissolve) {
				StartCoroutine(PlayAnimationDelayed(itemEvent.delay));
				duration = 0.5f;
			}

			// Reports the delay plus 0.5 for Dissolve and just the delay for anything else, so a
			// delay of 0.3 gives 0.8.
			return duration + itemEvent.delay;
		}

		IEnumerator PlayAnimationDelayed(float delay) 
		{
			yield return new WaitForSeconds(delay);
			GetComponent<Animation>().Play(outAnimation.name);
		}
	}
}
