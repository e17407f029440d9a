/*
 * Plays a queued sound once its delay has counted down by frame time, then removes the request. A
 * delay that is already zero or less plays on the first pass.
 */
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class PlaySoundSystem : Hex4System
	{		
		[Inject]
    	public IAudioService audioService {get; set;}
		
		[Inject]
    	public ITimeTicker timeTicker {get; set;}
		
		
		protected override int[] GetTypeIds()
		{
			return new int[]{ CId.PlaySound };
		}

		protected override void Process(Entity item)
		{
			PlaySound playSound = item.GetComponent<PlaySound>(CId.PlaySound);
			
			playSound.delay-=timeTicker.delta;
			// A positive remainder keeps the component so it is checked again next frame.
			if (playSound.delay > 0)
			{
				return;
			}
				
			audioService.Play(playSound.audioId, true);
			
			item.RemoveComponent(CId.PlaySound);
		}

	}
}
