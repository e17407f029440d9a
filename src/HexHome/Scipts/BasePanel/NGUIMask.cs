/*
 * A global input blocker. LockUI moves an unlock time forward, and Update turns the mask object on
 * while that time is in the future and off afterwards. CurrentInstance points at whichever
 * instance is awake.
 */
using UnityEngine;

namespace Alsanor.Hex4 {
	public class NGUIMask: MonoBehaviour {
		public static NGUIMask CurrentInstance {
			get;
			private set;
		}

		private const float BUTTON_CLICK_LOCK_TIME = 0.4f;
		public GameObject mask;
		bool isAcceptInput {
			get {
				return _isAcceptInput;
			}
			set {
				_isAcceptInput = value;
				mask.gameObject.SetActive(!_isAcceptInput);
			}
		}
		void Awake() {
			isAcceptInput = true;
			CurrentInstance = this;
		}
		void OnDestroy() {
			CurrentInstance = null;
		}

		private bool _isAcceptInput = true;
		private float nextUnlockTime = 0f;
		
		
		/// <summary>
		/// Input only changes here, once per frame, so the mask appears at the first Update after a
		/// lock.
		/// </summary>
		void Update() {
			if (nextUnlockTime > Time.time) {
				if (isAcceptInput) {
					isAcceptInput = false;
				}
				return;
			}

			if (!isAcceptInput) {
				isAcceptInput = true;
			}
		}

		/// <summary>
		/// The unlock time is only ever extended, never shortened. The value returned is the state
		/// before this frame's Update, so every call made before the mask shows returns true.
		/// </summary>
		public bool LockUI(float delayTime = BUTTON_CLICK_LOCK_TIME) {
			if (nextUnlockTime < Time.time) {
				nextUnlockTime = Time.time + delayTime;
			} else {
				float tempUnlockTime = Time.time + delayTime;
				if (tempUnlockTime > nextUnlockTime) {
					nextUnlockTime = tempUnlockTime;
				}
			}
			return isAcceptInput;
		}

		/// <summary>
		/// Setting the unlock time to the current time lets the next Update lift the mask.
		/// </summary>
		public void UnlockUI()
		{
			nextUnlockTime = Time.time;
		}
	}
}
