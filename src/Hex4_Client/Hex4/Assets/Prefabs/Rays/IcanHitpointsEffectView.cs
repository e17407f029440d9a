/*
 * Maps hitpoints-changed events onto an Animator's "hit_points" integer and, at the same moment,
 * replays a second Animator's "Show" trigger so an extra effect accompanies every update.
 */
using UnityEngine;
using System.Collections;

namespace Alsanor.Hex4
{
	[ExecuteInEditMode]
	public class IcanHitpointsEffectView : ComponentEventReceiverBase
	{
		public Animator animator;
		public Animator effectAnimator;

		const int ANIMATION_INTEGER_BASE = 10;
		static readonly string NAME_PREFIX = "fishcan_";

		public override float OnEvent(ItemEvents.Event itemEvent)
		{
			if(itemEvent.id == ItemEventId.HitpointsChanged) {
				int hitpointsStart = (int)itemEvent.options["hitpointsStart"];
				int hitpoints = (int)itemEvent.options["hitpoints"];
				// Matching start and current hitpoints set 10 minus the value immediately, so 2
				// gives 8; a real change sets the new value after the event's delay.
				if (hitpointsStart == hitpoints) {
					StartCoroutine(StartAnimationDelayed(ANIMATION_INTEGER_BASE - hitpoints, 0.0f));
				}
				else {
					StartCoroutine(StartAnimationDelayed(hitpoints, itemEvent.delay));
				}
			}
			return 0.0f;
		}

		IEnumerator StartAnimationDelayed(int index, float delay) 
		{
			yield return new WaitForSeconds(delay);
			animator.SetInteger("hit_points", index);
			effectAnimator.ResetTrigger("Show");
			effectAnimator.SetTrigger("Show");
		}
	}
}
