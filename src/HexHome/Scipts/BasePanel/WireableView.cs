/*
 * A base view for mediated panels. Mediate forwards the view to the injected orientated view, and
 * viewId is read from that same view. Subclasses gate button handling with LockUI and fire their
 * events through DelayInvoke coroutines. The lock flag is per instance, separate from NGUIMask.
 */
using System;
using System.Collections;
using UnityEngine;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4 {
	public class WireableView: MonoBehaviour, IWireableView {
		public event Action<IMediatableView> mediate;
		public event Action cleanUp;
		public IOrientatedView orientatedView{ set { _orientatedView = value; } }

		public virtual void Refresh() {
		}

		public void Init() { }

		/// <summary>
		/// Clears any lock left over from before, so a re-mediated view accepts input straight
		/// away.
		/// </summary>
		public void Mediate(IMediatableView view) {
			_isAcceptInput = true;
			_orientatedView.Mediate(view);
		}

		public virtual void Remove() {
		}

		public Type GetViewType() {
			return GetType();
		}

		public string viewId {
			get { return _orientatedView.viewId; }
			set { }
		}
        private const float BUTTON_CLICK_ANIMATION_TIME = 0.2f;
        private const float BUTTON_CLICK_LOCK_TIME = 0.4f;
        protected const float ViewCloseTime = BUTTON_CLICK_LOCK_TIME;
        protected const float ViewExitTime = BUTTON_CLICK_ANIMATION_TIME;
        private IOrientatedView _orientatedView;


		/// <summary>
		/// Waits 0.2 seconds by default, and a null action is skipped.
		/// </summary>
		protected IEnumerator DelayInvoke(Action act, float delay = BUTTON_CLICK_ANIMATION_TIME) {
			yield return new WaitForSeconds(delay);
			if (act != null) {
				act();
			}
		}

		/// <summary>
		/// Coroutines cannot start on an inactive GameObject, so an inactive view clears the lock
		/// and refuses the click. While a lock is held, later calls return false and do not extend
		/// it.
		/// </summary>
		protected bool LockUI(float delayTime = BUTTON_CLICK_LOCK_TIME) {
			if (!gameObject.activeInHierarchy) {
				_isAcceptInput = true;
				return false;
			}

			if (_isAcceptInput) {
				_isAcceptInput = false;
				StartCoroutine(DelayUnlockUI(delayTime));
				return true;
			} else {
				return false;
			}
		}

		private IEnumerator DelayUnlockUI(float lockTime) {
			yield return new WaitForSeconds(lockTime);
			_isAcceptInput = true;
		}
		public void UnlockUI()
		{
			_isAcceptInput = true;
		}

		private bool _isAcceptInput = true;
		
		/// <summary>
		/// Moving the view 100000 units along x keeps it out of sight while it stays active.
		/// ShowAfterLoading puts it back at the origin.
		/// </summary>
		public void HideWhenLoading()
		{
			transform.localPosition = new Vector3(100000, 0, 0);
		}


		public void ShowAfterLoading()
		{
			transform.localPosition = Vector3.zero;
		}
	   
	}
}
