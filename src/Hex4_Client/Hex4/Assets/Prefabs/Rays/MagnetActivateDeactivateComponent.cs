/*
 * Plays one clip on the legacy Animation component after the event's delay: backwards for Initial
 * and Activated, forwards for Deactivated. The id of the last event that played is kept, and an
 * event repeating that id is dropped.
 */
using UnityEngine;
using System.Collections;

namespace Alsanor.Hex4
{
	public class MagnetActivateDeactivateComponent : ComponentEventReceiverBase
	{
		public AnimationClip clipToPlayWhenActivated;

		private ItemEventId currentItemEventID;

		public override float OnEvent(ItemEvents.Event itemEvent)
		{
			float duration = 0.0f;
			StartCoroutine(PlayAnimationDelayed(itemEvent.delay, itemEvent));

			return duration + itemEvent.delay;
		}

		IEnumerator PlayAnimationDelayed(float delay, ItemEvents.Event itemEvent) 
		{
			// The check runs before the wait, while the id is stored only after it, so two events
			// of one id that arrive before either plays can both pass.
			if (currentItemEventID == itemEvent.id)
				yield break;
			yield return new WaitForSeconds(delay);
			if(itemEvent.id == ItemEventId.Initial) {
				// Reverse playback has to start from the clip's end, so time is set to its length.
				GetComponent<Animation>()[clipToPlayWhenActivated.name].speed = -1;
				GetComponent<Animation>()[clipToPlayWhenActivated.name].time = clipToPlayWhenActivated.length;
				GetComponent<Animation>().Play(clipToPlayWhenActivated.name);
				currentItemEventID = itemEvent.id;
			} else if (itemEvent.id == ItemEventId.Activated) {
				GetComponent<Animation>()[clipToPlayWhenActivated.name].speed = -1;
				GetComponent<Animation>()[clipToPlayWhenActivated.name].time = clipToPlayWhenActivated.length;
				GetComponent<Animation>().Play(clipToPlayWhenActivated.name);
				currentItemEventID = itemEvent.id;
			} else if (itemEvent.id == ItemEventId.Deactivated) {
				GetComponent<Animation>()[clipToPlayWhenActivated.name].speed = 1;
				GetComponent<Animation>()[clipToPlayWhenActivated.name].time = 0;
				GetComponent<Animation>().Play(clipToPlayWhenActivated.name);
				currentItemEventID = itemEvent.id;
			}
		}
	}
}
