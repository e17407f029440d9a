/*
 * Plays the story 0.2 s after Start by subscribing to the StoryPlayer's end event and starting it.
 * When the story ends, it unsubscribes and forwards the skip flag as onAnimationFineshed. Stop
 * only unsubscribes.
 */
using UnityEngine;
using System.Collections;

namespace Alsanor.Hex4 {
	public class StoryManagerView : WireableView, IStoryManagerView {

		public StoryPlayer storyPlayer;

		public event System.Action<bool> onAnimationFineshed 	= delegate {};

		void Start() {
			StartCoroutine(DelayPlay());
		}

		IEnumerator DelayPlay() {
			yield return new WaitForSeconds(0.2f);
			Play(string.Empty);
		}

		public void Play(string story) {
			storyPlayer.onAnimationEnd += OnAnimationEnd;
			storyPlayer.Play();
		}

		public void OnAnimationEnd(bool isSkip) {
			storyPlayer.onAnimationEnd -= OnAnimationEnd;
			onAnimationFineshed.Invoke(isSkip);
		}

		public void Stop() {
			storyPlayer.onAnimationEnd -= OnAnimationEnd;
		}


	}
}
