/*
 * Shows one of three identity-conflict panels (conflict, first verified, wait) and passes its two
 * button taps on as events. When the view starts, it parks itself far off-screen and hides itself
 * half a second later. Each Show method reactivates the object and stops every coroutine, which
 * cancels any pending delayed hide. It then moves the object back to the origin and turns on
 * exactly one panel. The wait panel also starts a 30-second timer that hides the view unless
 * HideWaitView or another Show call stops it first.
 */
using System;
using System.Collections;
using UnityEngine;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public class IdentityConflictView : MediatableView, IIdentityConflictView, IMediatableView
	{
		private Action _chooseCurrentId;

		private Action _chooseNewId;

		public IdentityConflictView()
		{
		}

		public event Action chooseCurrentId
		{
			add
			{
				this._chooseCurrentId += value;
			}
			remove
			{
				this._chooseCurrentId -= value;
			}
		}

		public event Action chooseNewId_ow_client
		{
			add
			{
				this._chooseNewId += value;
			}
			remove
			{
				this._chooseNewId -= value;
			}
		}

		public string chooseCurrentText
		{
			set
			{
			}
		}

		public string chooseNewText_S2C
		{
			set
			{
				this.chooseNewLabel_S2C.text = value;
			}
		}

		public UILabel infoLabel;

		public string infoText
		{
			set
			{
				this.infoLabel.text = value;
			}
		}

		public UILabel titleLabel;

		public string titleText
		{
			set
			{
				this.titleLabel.text = value;
			}
		}

		private void Start()
		{
			// Moves the view off-screen instead of deactivating it, because Unity cannot run a
			// coroutine on an inactive object and DelayHide must still run.
			base.gameObject.transform.localPosition = new Vector3(10000f, 0f, 0f);
			base.StartCoroutine(this.DelayHide(0.5f));
		}

		/// <summary>
		/// After `delay` seconds it deactivates the view and puts it back at the origin, ready for
		/// the next Show call; StopAllCoroutines in any Show or HideWaitView call cancels it before
		/// it fires.
		/// </summary>
		private IEnumerator DelayHide(float delay = 0.5f)
		{
			yield return new WaitForSeconds(delay);
			this.Hide();
			// Runs in the same coroutine step as Hide, before any further yield, so the reset
			// happens even though the object is now inactive.
			this.gameObject.transform.localPosition = Vector3.zero;
		}

		public UILabel chooseNewLabel_S2C;

		public GameObject conflictView;

		public GameObject firstVerifiedView;

		public GameObject waitView;

		public void OnChooseCurrentId()
		{
			// Locks the UI for 1 second so repeated taps don't fire the handler again while the
			// choice is processed; the new-id handler below uses 1.5 seconds.
			if (NGUIMask.CurrentInstance != null)
			{
				NGUIMask.CurrentInstance.LockUI(1f);
			}
			this._chooseCurrentId();
		}

		public void OnChooseNewId_OW_Client()
		{
			if (NGUIMask.CurrentInstance != null)
			{
				NGUIMask.CurrentInstance.LockUI(1.5f);
			}
			this._chooseNewId();
		}

		public void Hide()
		{
			this.gameObject.SetActive(false);
		}

		public void ShowConflict()
		{
			this.gameObject.SetActive(true);
			// Cancels a pending DelayHide (the startup one or the 30-second wait timer) so it
			// cannot hide the panel that is about to be shown.
			base.StopAllCoroutines();
			this.gameObject.transform.localPosition = Vector3.zero;
			this.conflictView.gameObject.SetActive(true);
			this.firstVerifiedView.gameObject.SetActive(false);
			this.waitView.gameObject.SetActive(false);
		}

		public void ShowFirstVerifide()
		{
			this.gameObject.SetActive(true);
			base.StopAllCoroutines();
			this.gameObject.transform.localPosition = Vector3.zero;
			this.conflictView.gameObject.SetActive(false);
			this.firstVerifiedView.gameObject.SetActive(true);
			this.waitView.gameObject.SetActive(false);
		}

		public void ShowWaitView()
		{
			this.gameObject.SetActive(true);
			base.StopAllCoroutines();
			this.gameObject.transform.localPosition = Vector3.zero;
			this.conflictView.gameObject.SetActive(false);
			this.firstVerifiedView.gameObject.SetActive(false);
			this.waitView.gameObject.SetActive(true);
			// Hides the wait panel by itself after 30 seconds unless HideWaitView or another Show
			// call stops this coroutine first.
			base.StartCoroutine(this.DelayHide(30f));
		}

		public void HideWaitView()
		{
			// Stops the 30-second timer before hiding, so it cannot fire later against a view that
			// has been shown again.
			base.StopAllCoroutines();
			this.Hide();
		}
	}
}
