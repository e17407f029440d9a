/*
 * Drives an Animator through "show" and then "hide" 0.5 s later, on HitpointsChanged with
 * hitpoints of 0 or more, or on Dissolve. OnEvent returns 0.5 plus the event delay, although the
 * animation starts at once.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace Alsanor.Hex4
{
	public class CreatorDissolve : ComponentEventReceiverBase
	{
		Animator _animator;

		private void Awake ()
		{
            _animator = GetComponent<Animator>();
		}

	    public override float OnEvent (ItemEvents.Event itemEvent)
	    {
            float duration = 0;
	    
	    	if (itemEvent.id == ItemEventId.HitpointsChanged)
	    	{
	        	var hitpoints = (int) itemEvent.options["hitpoints"];

	        	if(hitpoints >= 0)
	        	{
                    StartCoroutine(Play());
					duration = 0.5f;
	        	}
	    	}
            else if (itemEvent.id == ItemEventId.Dissolve)
            {
                StartCoroutine(Play());
                duration = 0.5f;
			}
	    
			// Example: Dissolve with delay 0.3 returns 0.8.
			return duration + itemEvent.delay;
	    }

        IEnumerator Play()
		{
			// Clearing both triggers first drops any left unconsumed by an earlier call.
			_animator.ResetTrigger("hide");
			_animator.ResetTrigger("show");

			_animator.SetTrigger("show");
			yield return new WaitForSeconds (0.5f);
			_animator.SetTrigger("hide");
		}
    }
}
