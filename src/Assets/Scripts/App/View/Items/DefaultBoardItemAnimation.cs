/*
 * Plays legacy Animation clips on a board item, chosen by event id through a name table. OnEvent
 * ignores events outside the accepted list, resets the transform on Initial, switches to triple
 * clip speed on LastHurrah, and otherwise starts the mapped clip after the event's delay. The
 * returned duration comes from a separate table and does not depend on whether a clip was played.
 * The faster speed from LastHurrah stays in effect until the next Initial.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    [RequireComponent(typeof(Animation))]
	public class DefaultBoardItemAnimation : ComponentEventReceiverBase
	{
		private float _animationSpeed = 1;

        /// <summary>
        /// Events not listed here are ignored, yet still return a duration: Merge, for example,
        /// returns 0.6 without playing anything.
        /// </summary>
        private static readonly List<ItemEventId> acceptedEvents = new List<ItemEventId>
        {
			ItemEventId.Bounce, 
			ItemEventId.Triggered, 
			ItemEventId.Hint, 
			ItemEventId.Dissolve, 
			ItemEventId.Idle, 
			ItemEventId.LastHurrah, 
			ItemEventId.Remove, 
			ItemEventId.Appear, 
			ItemEventId.Throw, 
			ItemEventId.SpiralIn, 
			ItemEventId.SwapActive, 
			ItemEventId.SwapPassive, 
			ItemEventId.Hit, 
			ItemEventId.Clamp,
			ItemEventId.Bullet_Dissolve,
			ItemEventId.Pipe_Out,
			ItemEventId.Pipe_In,
			ItemEventId.Switch_in,
			ItemEventId.Initial
        };

        /// <summary>
        /// Every accepted event other than Initial and LastHurrah needs an entry here, because
        /// PlayAnimationDelayed looks the id up without checking and would throw.
        /// </summary>
        private static readonly Dictionary<ItemEventId, string> eventAnimationMapping = new Dictionary<ItemEventId, string>
        {
            { ItemEventId.Bounce, "onGem_bounce" },
            { ItemEventId.Idle, "onGem_idle" },
            { ItemEventId.Hint, "onGem_hint" },
			{ ItemEventId.Triggered, "onGem_hint" },
            { ItemEventId.Dissolve, "onGem_dissolve" },
            { ItemEventId.Remove, "onGem_remove" },
            { ItemEventId.Appear, "onGem_appear" },
			{ ItemEventId.Throw, "onGem_throw" },
			{ ItemEventId.SpiralIn, "onGem_spiralIn" },
			{ ItemEventId.SwapActive, "onGem_swap_active" },
			{ ItemEventId.SwapPassive, "onGem_swap_passive" },
			{ ItemEventId.Hit, "onGem_hit" },
			{ ItemEventId.Clamp, "onGem_clamp" },
			{ ItemEventId.Bullet_Dissolve, "onGem_dissolve" },
			{ ItemEventId.Pipe_In, "onGem_pipe_in" },
		    { ItemEventId.Pipe_Out, "onGem_pipe_out" },
            { ItemEventId.Switch_in, "onGem_pipe_in" },
        };

        /// <summary>
        /// Missing keys make OnEvent return 0.
        /// </summary>
        private static readonly Dictionary<ItemEventId, float> animationDuration = new Dictionary<ItemEventId, float>
        {
            { ItemEventId.Appear, 0.25f },
			{ ItemEventId.Hit, 1.0f },
            { ItemEventId.Dissolve, 0.4f },
            { ItemEventId.Merge, 0.6f },
            { ItemEventId.Copy, 0.6f },
			{ ItemEventId.Switch_in, 0.4f },
        };

		public override float OnEvent (ItemEvents.Event itemEvent)
		{
            if (this.GetComponent<Animation>() != null && acceptedEvents.Contains(itemEvent.id))
			{
                // Cancels any clip still waiting on its delay, so the newest accepted event
                // replaces it.
                this.StopAllCoroutines();
				if (itemEvent.id == ItemEventId.Initial || itemEvent.id == ItemEventId.Initial)
				{
					Animation anim = this.GetComponent<Animation>();
					if(anim != null)
						anim.Stop();
					
					// Undoes the speed raised by LastHurrah.
					_animationSpeed = 1;
					transform.localRotation = Quaternion.identity;
					transform.localScale = Vector3.one;
					transform.localPosition = Vector3.zero;
                }
				else if(itemEvent.id == ItemEventId.LastHurrah)
				{
					GetComponent<Animation>().Stop();
					transform.localScale = Vector3.one;
					InitLastHurrah();
				}
                else
                {
                    StartCoroutine(PlayAnimationDelayed(itemEvent.id, itemEvent.delay));
                }
            }

            return  animationDuration.ContainsKey (itemEvent.id) ? animationDuration[itemEvent.id] : 0;
		}

		private void InitLastHurrah()
		{
			// Applied to every clip started afterwards by PlayAnimationDelayed.
			_animationSpeed = 3;
		}

        private IEnumerator PlayAnimationDelayed(ItemEventId eventId, float delay)
        {
            var animationId = eventAnimationMapping[eventId];
            
			// If the Animation has no clip of that name, nothing plays and there is no wait.
			if (GetComponent<Animation>()[animationId])
			{
				yield return new WaitForSeconds(delay);
				// Speed is read when the delay ends, so it reflects the latest _animationSpeed.
				GetComponent<Animation>()[animationId].speed = _animationSpeed;
				GetComponent<Animation>().Play(animationId, PlayMode.StopAll);
	    	}
		}
	}
}
