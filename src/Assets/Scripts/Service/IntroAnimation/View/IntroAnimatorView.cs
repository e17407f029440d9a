/*
 * Wraps the intro Animation component. StartAnimation plays it. StartAnimationFinished, when
 * someone is subscribed, rewinds the clip to its first frame and raises onAnimationFinished; with
 * no subscriber it does nothing, not even the rewind.
 */
using System;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class IntroAnimatorView : MonoBehaviour
	{
		private Action _onAnimationFinished;

		public IntroAnimatorView()
		{
		}

		public event Action onAnimationFinished
		{
			add
			{
				this._onAnimationFinished += value;
			}
			remove
			{
				this._onAnimationFinished -= value;
			}
		}

		public void StartAnimation()
		{
			base.GetComponent<Animation>().Play();
		}

		public void StartAnimationFinished()
		{
			if (this._onAnimationFinished != null)
			{
				base.GetComponent<Animation>().clip.SampleAnimation(base.gameObject, 0f);
				this._onAnimationFinished();
			}
		}
	}
}
