/*
 * Writes the Animator's "hit_points" integer on each hitpoints-changed event and returns a delta
 * telling the caller how long the change needs.
 */
using UnityEngine;
using System.Collections;

namespace Alsanor.Hex4
{
	[ExecuteInEditMode]
	public class HitpointsLockEffectView : ComponentEventReceiverBase
	{
		public Animator animator;

		const int ANIMATION_INTEGER_BASE = 10;

		public override float OnEvent(ItemEvents.Event itemEvent)
		{
			float delta = 0.0f;
			if(itemEvent.id == ItemEventId.HitpointsChanged) {
				int hitpointsStart = (int)itemEvent.options["hitpointsStart"];
				int hitpoints = (int)itemEvent.options["hitpoints"];
				if (hitpointsStart == hitpoints) {
					StartCoroutine(StartAnimationDelayed(ANIMATION_INTEGER_BASE - hitpoints, 0.0f));
				}
				else {
					// A change down to 0 reports 2 and any other change reports 1; unchanged
					// hitpoints report 0 and set 10 minus the value with no wait.
					delta = hitpoints != 0? 1.0f : 2.0f;
					StartCoroutine(StartAnimationDelayed(hitpoints, itemEvent.delay));
				}
			}
			return delta;
		}

		IEnumerator StartAnimationDelayed(int index, float delay) 
		{
			yield return new WaitForSeconds(delay);
			animator.SetInteger("hit_points", index);
		}
	}
}
