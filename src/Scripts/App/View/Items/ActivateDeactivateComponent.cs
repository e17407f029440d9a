/*
 * On Initial or Activated, plays the assigned clip once the event delay has passed; on
 * Deactivated, stops the Animation and hides the listed objects after the delay. OnEvent returns
 * only the delay.
 */
using UnityEngine;
using System.Collections;

namespace Alsanor.Hex4
{
	public class ActivateDeactivateComponent : ComponentEventReceiverBase
	{
        public AnimationClip clipToPlayWhenActivated;
        public GameObject[] childrenToDisable = new GameObject[0];

		public override float OnEvent (ItemEvents.Event itemEvent)
		{
			float duration = 0;
			
			if (itemEvent.id == ItemEventId.Initial || itemEvent.id == ItemEventId.Activated)
			{
				StartCoroutine(PlayAnimationDelayed(itemEvent.delay, true));
		    }
            else if (itemEvent.id == ItemEventId.Deactivated)
            {
                StartCoroutine(PlayAnimationDelayed(itemEvent.delay, false));
            }

			// duration stays 0, so the caller waits only for the delay and not for the clip.
			return duration + itemEvent.delay;
		}

	    private IEnumerator PlayAnimationDelayed(float delay, bool state)
	    {
	        yield return new WaitForSeconds(delay);

            if (state)
            {
                GetComponent<Animation>().Play(clipToPlayWhenActivated.name);
            }
            else
            {
                GetComponent<Animation>().Stop();
                // Nothing in this class turns these objects back on.
                foreach (var child in childrenToDisable)
                {
                    child.gameObject.SetActive(false);
                }
            }
	    }
	}
}
