/*
 * Handles taps on world map level nodes. Each tap restarts a short click animation on the tapped
 * node. When no selection is in progress, it also raises onLevelClicked with a zero-based level
 * index and plays a button sound. _levelSelected guards against re-entry, but OnLevelClick sets
 * and clears it within the same call.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Alsanor.Hex4 {
	public class WorldMapRoot_New : MonoBehaviour {
		const float SELECTION_DELAY = 0.45f;

		private bool _levelSelected;
		private float _lastTapTimestamp;

		private Action<int> levelClickedHandler;
		public event Action<int> onLevelClicked {
			add { levelClickedHandler += value; }
			remove { levelClickedHandler -= value; }
		}

		public event Action onUnlockAnimationFinished;

		void OnUnlockAnimationFinished() {
			AllowInteraction();
			onUnlockAnimationFinished();
		}

		public void OnLevelClick(WorldMapLevelView_New levelView) {
			// Cancels every running coroutine, including an earlier node's click animation that
			// has not yet reached its disable step.
			StopAllCoroutines();
			StartCoroutine(DelayDisableClickAnimation(levelView));

			if (!_levelSelected && levelView != null)
			{
				BlockInteraction();

				if (levelClickedHandler != null)
				{
					// Node levelIndex is 1-based, so the node labelled 5 is reported as index 4.
					this.levelClickedHandler(levelView.levelIndex - 1);
				}

				AllowInteraction();
				DefaultButton.audioService.Play(AudioId.NeutralButtonReal, true);
			}
		}

		/// <summary>
		/// Enables the Animation, starts the clip at the end of the frame, and disables it 0.8 s
		/// later.
		/// </summary>
		IEnumerator DelayDisableClickAnimation(WorldMapLevelView_New levelView) {
			levelView.clickAnimation.enabled = true;
			yield return new WaitForEndOfFrame();
			levelView.clickAnimation.Play("node_selectedAnimation");


			//wait until node selected animation end
			yield return new WaitForSeconds(0.8f);
			levelView.clickAnimation.enabled = false;
		}

		IEnumerator SendSelectionEventDelayed(int index) {
			yield return new WaitForSeconds(SELECTION_DELAY);
			if (levelClickedHandler != null)
			{
				this.levelClickedHandler(index);
			}

			AllowInteraction();
		}

		private void BlockInteraction() {
			_levelSelected = true;
		}

		private void AllowInteraction() {
			_levelSelected = false;
		}
	}
}
