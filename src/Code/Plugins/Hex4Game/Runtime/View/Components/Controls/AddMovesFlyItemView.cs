/*
 * Shows a move-bonus icon that, after a delay, flies to its parent's origin. It then adds its
 * moves to the round, refreshes the game UI and destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
public class AddMovesFlyItemView : MonoBehaviour
{
		UISprite icon;

		GameObject bg;

		public float AnimationSpeed = 25f;
		public float DelayTime = 0.5f;
		
		public bool EnableBg = true;
		private Dictionary<int, string> iconsDic = new Dictionary<int, string>() { {1, "addMove_1"}, {2, "addMove_2"}, {3, "addMove_3"}, {5, "addMove_5"} };

		public void Init (int moves, IRound round, UpdateGameUISignal updateGameUI)
		{
				this.icon = GetComponent<UISprite> ();
				this.bg = transform.GetChild (0).gameObject;
				this.icon.enabled = false;
				this.bg.SetActive (false);
				// Only 1, 2, 3 and 5 have icons; any other count throws KeyNotFoundException here.
				icon.spriteName = iconsDic[moves];
				StartCoroutine (AnimateItemFly (moves, transform, transform.localPosition, round, updateGameUI));
		}

		System.Collections.IEnumerator AnimateItemFly (int moves, Transform item, Vector3 startPos, IRound round, UpdateGameUISignal updateGameUI)
		{
				float z = startPos.z;

				yield return new WaitForSeconds (DelayTime);

				this.icon.enabled = true;
				if (EnableBg) {
						this.bg.SetActive (true);
				}
				

				// MoveTowards moves at most AnimationSpeed units per fixed step and lands exactly
				// on zero when closer than that, so from x=100 at speed 25 it takes four steps.
				while (Vector3.Distance (startPos, Vector3.zero) > 0.2f) {
						startPos = Vector3.MoveTowards (startPos, Vector3.zero, AnimationSpeed);
						item.localPosition = startPos;
						yield return new WaitForFixedUpdate ();
				}
				
				round.maxMoves += moves;
				updateGameUI.Dispatch ();

				Destroy (gameObject);
		}
}
}
