/*
 * Fires an Animator's "dissolve" trigger after the event delay whenever a hitpoints-changed event
 * carries differing start and current hitpoints.
 */
using UnityEngine;
using System.Collections;

namespace Alsanor.Hex4
{
	public class HitpointsParticleView : ComponentEventReceiverBase
	{
		public Animator animator;

		public override float OnEvent(ItemEvents.Event itemEvent)
		{
			if(itemEvent.id == ItemEventId.HitpointsChanged) {
				int hitpointsStart = (int)itemEvent.options["hitpointsStart"];
				int hitpoints = (int)itemEvent.options["hitpoints"];
				if (hitpointsStart != hitpoints) {
					StartCoroutine(ShowParticlesDelayed(itemEvent.delay));
				}
			}
			// The event's delay is returned for every event, even ones that start nothing.
			return itemEvent.delay;
		}

		IEnumerator ShowParticlesDelayed(float delay) 
		{
			yield return new WaitForSeconds(delay);
			animator.SetTrigger("dissolve");
		}
	}
}
