/*
 * Starts delayed chocolate animations for copy and dissolve item events and reports how long each
 * event occupies the item. A coroutine waits for the event's delay, plays the clip, and usually
 * falls back to the idle clip afterwards.
 */
using UnityEngine;
using System.Collections;

namespace Alsanor.Hex4
{
    public class ChocolateAnimation : ComponentEventReceiverBase
    {
	    public override float OnEvent (ItemEvents.Event itemEvent)
		{
			float duration = 0;
	    
			if (itemEvent.id == ItemEventId.Copy)
			{
				StartCoroutine(PlayAnimationDelayed("chocolate_copy", itemEvent.delay));
				duration = 0.5f;
			}
	    
			if (itemEvent.id == ItemEventId.Dissolve)
			{
				StartCoroutine(PlayAnimationDelayed("chocolate_dissolving", itemEvent.delay));
				duration = 0.5f;
			}

			// Copy or dissolve with a delay of 0.2 returns 0.7; any other event returns only its
			// delay.
			return duration + itemEvent.delay;
	    }

        private IEnumerator PlayAnimationDelayed(string ani_name, float delay)
	    {
            yield return new WaitForSeconds(delay);

            if (GetComponent<Animation>()[ani_name])
            {
                GetComponent<Animation>()[ani_name].speed = 1;
                GetComponent<Animation>().Play(ani_name, PlayMode.StopAll);

                // A dissolve stays on its own clip and never returns to idle.
                if (ani_name == "chocolate_dissolving")
                {
                    yield break;
                }
            }

            // Reached after a copy, or whenever the named clip is absent.
            yield return new WaitForSeconds(0.7f);
            GetComponent<Animation>()["chocolate_idle"].speed = 1;
            GetComponent<Animation>().Play("chocolate_idle", PlayMode.StopAll);
	    }
    }
}
