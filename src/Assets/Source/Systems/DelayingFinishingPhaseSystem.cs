/*
 * Counts down the finishing-phase delay that RenderItemEventsSystem sets. The delay is removed
 * once the remainder drops below the phase crossing duration rather than at zero.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public class DelayingFinishingPhaseSystem : Hex4System
	{
		[Inject]
		public ITimeTicker timeTicker {get; set;}
		
		[Inject]
		public ISettings settings {get; set;}
		
		protected override int[] GetTypeIds()
		{
			return new int[]{ CId.DelayFinishingPhase };
		}

		protected override void Process( Entity item )
		{
			Delay delay = item.GetComponent<Delay>( CId.DelayFinishingPhase );
			delay.delay -= timeTicker.delta; 
			// Example: with a delay of 1.0 and phaseCrossDuration of 0.4, removal happens on the
			// first tick that leaves less than 0.4.
			if (delay.delay < settings.phaseCrossDuration)
			{
				item.RemoveComponent( CId.DelayFinishingPhase );
			}
		}
	}
}
