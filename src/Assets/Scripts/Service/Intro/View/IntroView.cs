/*
 * Intro screen with name and invite-code inputs, a first-login panel and an animated group of
 * buttons. Refresh fast-forwards any running intro animation, clears both inputs and re-enables
 * input. It then shows the first-login panel on a first visit, or animates the buttons in
 * otherwise. OnStart accepts one tap per Refresh and, 0.4 seconds later on the main thread,
 * removes the intro animation, cleans up loading, animates the buttons out and raises onStart.
 * OnFirstStart copies the input values into the name and invitecode properties and raises
 * onFirstStart through DelayInvoke with a 0.5-second argument.
 */
using System;
using UnityEngine;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public class IntroView : WireableView, IIntroView, IWireableView, IMediatableView
	{
		public UIInput nameInput;

		public UIInput inviteCodeInput;

		public GameObject buttons;

		public GameObject firstLoginUI;

		public UIButton GPLoginBtn;

		public UIButton GCLoginBtn;

		public GameObject bottomButton;

		public float bottom_Y_Offset;

		/// <summary>
		/// Set by Refresh and cleared by the first OnStart, so repeated Start taps run the queued
		/// start sequence only once per Refresh.
		/// </summary>
		private bool _acceptInput;

		private Action _onStart;

		private Action _onLoginGPGC;

		private Action _onFirstStart;

		private Action _onPlayerBtnMusic;

		public string name
		{
			get;
			set;
		}

		public string invitecode
		{
			get;
			set;
		}

		public bool isFirstVisit
		{
			get;
			set;
		}

		/// <summary>
		/// Only the GP login button is hidden when this is set to true; the GC button is left as it
		/// is.
		/// </summary>
		public bool isGPGCLogin
		{
			set
			{
				this.GPLoginBtn.gameObject.SetActive(!value);
			}
		}

		public bool isHelpVisible
		{
			set
			{
			}
		}

		public IntroView()
		{
		}

		private void DestroyIntroAnimation()
		{
			// Finds the intro animation by its "IntroAnimation" tag; nothing happens when no such
			// object exists.
			GameObject gameObjectWithTag = GameObject.FindGameObjectWithTag("IntroAnimation");
			if (gameObjectWithTag != null)
			{
				UnityEngine.Object.Destroy(gameObjectWithTag);
				gameObjectWithTag = null;
			}
		}

		private void ForIPhoneX()
		{
			// Screen height divided by width: 2436x1125 gives about 2.17, so the bottom buttons
			// move up by bottom_Y_Offset, while 1920x1080 gives about 1.78 and nothing moves.
			float single = (float)Screen.height / (float)Screen.width;
			if (single >= 2f)
			{
				Vector3 vector3 = this.bottomButton.transform.localPosition;
				this.bottomButton.transform.localPosition = new Vector3(vector3.x, vector3.y + this.bottom_Y_Offset, vector3.z);
			}
		}

		public override void Refresh()
		{
			IntroAnimationController introAnimationController = UnityEngine.Object.FindObjectOfType<IntroAnimationController>();
			if (introAnimationController != null)
			{
				// Jumps the intro animation to its end, so the inputs are not shown over an
				// animation that is still playing.
				introAnimationController.PlayToEnd();
			}
			this.nameInput.defaultText = "新しいすみっこ";
			this.nameInput.value = string.Empty;
			this.inviteCodeInput.defaultText = "※後でもご入力できます";
			this.inviteCodeInput.value = string.Empty;
			NGUITools.SetActive(base.gameObject, true);
			this._acceptInput = true;
			// On a return visit the first-login panel is hidden and the buttons animate in. On a
			// first visit the panel is shown and the buttons keep their current state.
			if (!this.isFirstVisit)
			{
				this.firstLoginUI.SetActive(false);
				this.SetButtonsActive(true);
			}
			else
			{
				this.firstLoginUI.SetActive(true);
			}
		}

		public event Action onFirstStart
		{
			add
			{
				this._onFirstStart += value;
			}
			remove
			{
				this._onFirstStart -= value;
			}
		}

		public event Action onLoginGPGC
		{
			add
			{
				this._onLoginGPGC += value;
			}
			remove
			{
				this._onLoginGPGC -= value;
			}
		}

		public event Action onPlayerBtnMusic
		{
			add
			{
				this._onPlayerBtnMusic += value;
			}
			remove
			{
				this._onPlayerBtnMusic -= value;
			}
		}

		public event Action onStart
		{
			add
			{
				this._onStart += value;
			}
			remove
			{
				this._onStart -= value;
			}
		}

		public void OnGPGCLogin()
		{
			NGUIMask.CurrentInstance.LockUI(0.6f);
			this._onLoginGPGC();
		}

		public void OnStart()
		{
			if (this._acceptInput)
			{
				this._acceptInput = false;
				// Queued with a 0.4-second delay; the animation is destroyed, loading is cleaned
				// up and the buttons are hidden before onStart is raised.
				Loom.QueueOnMainThread(() => {
					this.DestroyIntroAnimation();
					LoadingHandler.CurrentInstance.CleanUp();
					this.SetButtonsActive(false);
					this._onStart();
				}, 0.4f);
			}
		}

		public void OnFirstStart()
		{
			// The input values are copied here, so the name and invitecode properties hold what
			// was typed at the moment of the tap.
			this.name = this.nameInput.value;
			this.invitecode = this.inviteCodeInput.value;
			base.StartCoroutine(this.DelayInvoke(this._onFirstStart, 0.5f));
			base.Invoke("OnAnimationFinished", 0.5f);
		}

		private void SetButtonsActive(bool active)
		{
			// The buttons object is always activated; whether they are shown or hidden comes from
			// the Animator's "active" flag, where false plays the hide state.
			this.buttons.SetActive(true);
			Animator component = this.buttons.GetComponent<Animator>();
			component.SetBool("active", active);
		}

		private void Start()
		{
			this.ForIPhoneX();
		}

		public void StartGame()
		{
			this.OnStart();
		}

		/// <summary>
		/// Only the invite-code input is cleared; the name input keeps its value.
		/// </summary>
		public void ClearInput()
		{
			this.inviteCodeInput.value = string.Empty;
		}
	}
}
