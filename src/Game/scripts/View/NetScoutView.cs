/*
 * Network-status overlay that shows one of four panels (waiting, error, kicked out, maintenance)
 * and reports retry and restart presses through events. Every panel change goes through SwitchTo,
 * which plays the Show trigger on the new panel and the Hide trigger on the old one, deactivating
 * the old panel after half a second. Two flags set priority: an error blocks the wait panel until
 * HideAll runs, and kick-out or maintenance blocks later wait, error and hide calls until a
 * restart clears it. The button handlers share a 1.5 second input lock.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Alsanor.Hex4 {
	public class NetScoutView : Alsanor.Strange.Mediators.MediatableView, INetScoutView {

		private const string ANIMATION_STATE_TRIGGER_HIDE = "Hide";
		private const string ANIMATION_STATE_TRIGGER_SHOW = "Show";

		public GameObject waitNode;
		public GameObject errorNode;
		public GameObject kickoutNode;
		public GameObject maintainNode;


		public UILabel errorLabel;

		GameObject currentNode;
		GameObject lastNode;
		/// <summary>
		/// Set by ShowNetError and cleared by HideAll; while it is true, ShowWait does nothing, so
		/// the error stays on screen.
		/// </summary>
		bool isShowError = false;

		/// <summary>
		/// Set by ShowKickOut and ShowMaintain; while it is true, ShowWait, ShowNetError and
		/// HideAll return early. Besides Awake, only OnRestart clears it.
		/// </summary>
		bool isNoHide = false;


		public event Action onRetry;
		public event Action onRestart;
		private static Action _openThreesMobileWebsite;
		private static Action _openThreesWebsite;
		private static Action _contactUs;
		protected bool _isAcceptInput = true;

		#region MonoBehaviour

		private void Awake () {
			waitNode.SetActive (false);
			errorNode.SetActive (false);
			kickoutNode.SetActive (false);
			maintainNode.SetActive (false);
			isShowError = false;
			isNoHide = false;

		}
		#endregion

		#region Interface

		public void OnRetry () {
			if (!LockUI (1.5f))
				return;
			HideAll ();
			if (onRetry != null)
				onRetry ();
		}

		public void OnRestart () {
			if (!LockUI (1.5f))
				return;
			// Cleared before HideAll so that a kick-out or maintenance panel can actually be
			// hidden on restart.
			isNoHide = false;
			HideAll ();
			if (onRestart != null)
				onRestart ();
		}

		public void OnQuitClick(){
			if (!LockUI (1.5f))
				return;
			Application.Quit ();
		}

		public void ShowWait () {
			if (isShowError) {
				return;
			}
			if (isNoHide) {
				return;
			}
			SwitchTo (waitNode);
		}

		public void ShowNetError (string errorText) {
			if (isNoHide) {
				return;
			}
			// The sound is queued rather than played directly; the label update and panel switch
			// below do not wait for it.
			Loom.QueueOnMainThread (() => {
				DefaultButton.audioService.Play (AudioId.Pity, true);
			}, 0.5f);

			errorLabel.text = errorText;
			isShowError = true;
			SwitchTo (errorNode);
		}

		public void ShowKickOut () {
			Loom.QueueOnMainThread (() => {
				DefaultButton.audioService.Play (AudioId.Pity, true);
			}, 0.5f);
			isNoHide = true;
			SwitchTo (kickoutNode);
		}

		public void ShowMaintain () {
			Loom.QueueOnMainThread (() => {
				DefaultButton.audioService.Play (AudioId.Pity, true);
			}, 0.5f);
			isNoHide = true;
			SwitchTo (maintainNode);
		}

		public void HideAll () {
			if (isNoHide) {
				return;
			}
			isShowError = false;
			if (currentNode == null) {
				return;
			}
			SwitchTo (null);
		}

		#endregion

		#region Private

		/// <summary>
		/// Switching to the current target is a no-op. Otherwise pending switch coroutines are
		/// stopped, and the node from two switches back is deactivated directly, because its
		/// delayed SetActive(false) may just have been cancelled. Then the current/last pair
		/// shifts. Example: switching to wait, then error, then null: on the third call lastNode is
		/// wait, which is deactivated at once, while error gets the Hide trigger.
		/// </summary>
		public void SwitchTo (GameObject newNode) {
			if (currentNode == newNode) {
				return;
			}

			StopAllCoroutines ();
			if (lastNode != null) {
				lastNode.SetActive (false);
			}
			StartCoroutine (SwitchWindow (currentNode, newNode));
			lastNode = currentNode;
			currentNode = newNode;
		}

		/// <summary>
		/// Shows the new panel first, then hides the old one, deactivating it only after 0.5 s so
		/// its Hide animation can play; a null side is skipped.
		/// </summary>
		IEnumerator SwitchWindow (GameObject oldNode, GameObject newNode) {

			if (newNode != null) {
				TriggerAnimation (newNode, ANIMATION_STATE_TRIGGER_SHOW);
			}

			if (oldNode != null) {
				TriggerAnimation (oldNode, ANIMATION_STATE_TRIGGER_HIDE);

				yield return new WaitForSeconds (0.5f);

				oldNode.SetActive (false);
			}
		}

		void ResetState (GameObject obj) {
			obj.transform.localScale = Vector3.one;
			var widget = obj.GetComponent<UIWidget> ();
			if (widget) {
				widget.color = Color.white;
			}
		}

		/// <summary>
		/// Objects without an Animator are left untouched, including not being activated. Both
		/// triggers are reset before the new one is set, so a Show or Hide left pending by an
		/// interrupted switch cannot fire afterwards.
		/// </summary>
		void TriggerAnimation (GameObject obj, string trigger) {
			var animator = obj.GetComponent<Animator> ();
			if (animator == null) {
				return;
			}
			obj.SetActive (true);

			animator.ResetTrigger (ANIMATION_STATE_TRIGGER_HIDE);
			animator.ResetTrigger (ANIMATION_STATE_TRIGGER_SHOW);

			animator.SetTrigger (trigger);
		}

		#endregion

		/// <summary>
		/// The first call returns true and blocks input for delayTime seconds; calls inside that
		/// window get false, so repeated taps on retry, restart or quit are ignored.
		/// </summary>
		protected bool LockUI (float delayTime = 1f) {
			if (_isAcceptInput) {
				_isAcceptInput = false;
				Invoke ("ResetInput", delayTime);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Called by name through Invoke from LockUI, so renaming it would stop the input lock from
		/// ever releasing.
		/// </summary>
		void ResetInput () {
			_isAcceptInput = true;
		}
	}
}
