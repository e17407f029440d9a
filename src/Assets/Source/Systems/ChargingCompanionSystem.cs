/*
 * Charges the companion by one unit for each processed item. When that charge moves it into Ready,
 * it plays the charged sound and, unless the companion is in one excluded state, the skill
 * animation. Both Charge and Charging are removed afterwards, so an item charges only once.
 */
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class ChargingCompanionSystem : Hex4System
	{
		[Inject]
		public IObjectives objectives {get; set;}
		
        [Inject]
        public ICompanion companion {get; set;}
		
		[Inject]
		public IAudioService audioService {get; set;}

		[Inject]
        public SetCompanionCharacterAnimationSignal setCompanionCharacterAnimation {get; set;}

		protected override int[] GetTypeIds()
		{			
			return new int[]{ CId.Charging, CId.Charge };
		}

		protected override void Process(Entity item)
		{
			// The earlier state is kept so the effects fire only on the step into Ready, not on
			// every later charge.
			CompanionState prevState = companion.state;

            companion.Charge(1f);

            if (companion.state == CompanionState.Ready && prevState != CompanionState.Ready)
            {
                if (companion.currentState != "aseru")
                {
                    setCompanionCharacterAnimation.Dispatch("skill", true);
                }
                audioService.Play(AudioId.CompanionCharged, true);
            }
			item.RemoveComponent( CId.Charge );
			item.RemoveComponent( CId.Charging );
		}
	}
}
