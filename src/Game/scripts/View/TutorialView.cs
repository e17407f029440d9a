/*
 * Shows a hand sprite that demonstrates a tap or a swipe for the tutorial. When the first two
 * waypoints are equal, the hand plays the click animation at that point. Otherwise Update moves it
 * in a straight line from the first waypoint toward the second over one second, pauses for 1.5
 * seconds and repeats. Computed positions carry a fixed offset and keep the hand's z.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Alsanor.Utils.Math;
namespace Alsanor.Hex4 {
	public class TutorialView : Alsanor.Strange.Mediators.MediatableView, ITutorialView {

		public SpriteRenderer helpingHand;
		bool _animateHand = false;
		/// <summary>
		/// Added to every computed position, so the hand is drawn to the right of and below the
		/// waypoint.
		/// </summary>
		Vector2F _offsetVector = new Vector2F{x = 0.6f, y = -0.7f};
		Vector2F _progressVector = new Vector2F();
		float _animationProgress = 0f;
		float _animationDuration = 1f;
		float _animationWaitDuration = 1.5f;
		float _animationWaitTimeElapsed = 0f;
		IList<Vector2F> _waypoints;

		#region MonoBehaviour

		void Update () {
			if (_animateHand) {
				// Progress climbs past 1 after one second; the hand then stays where it last moved
				// until the wait elapses and the loop restarts.
				_animationProgress += Time.deltaTime / _animationDuration;
				if (_animationProgress > 1f) {
					_animationWaitTimeElapsed += Time.deltaTime;
					if (_animationWaitTimeElapsed > _animationWaitDuration) {
						ResetAnimationProgress ();
					}
				} else {
					UpdateHelpingHandPosition ();
				}
			}
		}

		void ResetAnimationProgress () {
			_animationProgress = 0f;
			_animationWaitTimeElapsed = 0f;
		}

		void UpdateHelpingHandPosition () {
			// Example: waypoints (0,0) and (2,0) at progress 0.5 give (1,0) plus the offset, so
			// (1.6,-0.7).
			var positionVector = _waypoints [0] + _progressVector * _animationProgress + _offsetVector;
			var localPos = helpingHand.transform.localPosition;
			helpingHand.transform.localPosition = new Vector3 (positionVector.x, positionVector.y, localPos.z);
		}

		#endregion

		#region Interface

		public void AnimateHelpingHand (IList<Vector2F> waypoints) {
			// Fewer than two waypoints fails the assertion and leaves the hand unchanged; beyond
			// that, only the first two waypoints are used.
			if (!Log.Assert (waypoints.Count > 1, "Not enought waypoints to animate helping hand"))
				return;
			helpingHand.gameObject.SetActive (true);
			var animator = helpingHand.GetComponent<Animator> ();
			if (waypoints [0].x == waypoints [1].x && waypoints [0].y == waypoints [1].y) {
				_animateHand = false;
				animator.SetTrigger ("click");
			} else {
				_animateHand = true;
				animator.SetTrigger ("swipe");
			}
			var localPos = helpingHand.transform.localPosition;
			helpingHand.transform.localPosition = new Vector3 (waypoints [0].x, waypoints [0].y, localPos.z);
			_progressVector = waypoints [1] - waypoints [0];
			_waypoints = waypoints;
			ResetAnimationProgress ();
			UpdateHelpingHandPosition ();
		}

		public void HideHelpingHand () {
			helpingHand.gameObject.SetActive (false);
			_animateHand = false;
		}
		#endregion
	}
}
