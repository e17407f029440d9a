using System;
using UnityEngine;

namespace Alsanor.Hex4
{
	// The loading scene's intro animation. An animation event at its pause point calls Pause: it holds
	// there and tells onPause (LoadingHandler then loads the main scene); PlayToEnd plays the rest.
	public class IntroAnimationController : MonoBehaviour
	{
		public event Action onPause;

		public void Pause()
		{
			SetSpeed(0f);
			if (onPause != null)
			{
				onPause();
			}
		}

		public void PlayToEnd()
		{
			SetSpeed(1f);
		}

		void SetSpeed(float speed)
		{
			Animation intro = GetComponent<Animation>();
			intro[intro.clip.name].speed = speed;
		}
	}
}
