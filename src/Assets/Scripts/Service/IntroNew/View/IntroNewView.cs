/*
 * Intro screen that finds or loads the intro animation object, plays it when Start is tapped and
 * removes it once it reports finishing. Refresh makes sure the animation exists, activates the
 * view, re-enables input and animates the buttons in. OnStart accepts one tap: it animates the
 * buttons out, plays the animation and raises onStart. OnAnimationFinished raises its event,
 * re-enables input, unsubscribes, destroys the animation object and unloads unused assets 0.5
 * seconds later. Remove hides the buttons, the animation and the view without destroying anything.
 */
using System;
using UnityEngine;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public class IntroNewView : WireableView, IIntroNewView, IWireableView, IMediatableView
	{
		public UILabel startButtonLabel;

		public UILabel loginIncentiveLabel;

		public UILabel loginButtonLabel;

		public ConnectButtonView connectButton;

		public GameObject buttons;

		private GameObject _introAnimation;

		private IntroAnimatorView _animatorView;

		private bool _acceptInput;

		private Action _onStart;

		private Action _onEdit;

		private Action _onAnimationFinished;

		public string facebookLoginText
		{
			set
			{
				this.loginButtonLabel.text = value;
			}
		}

		public string loginIncentiveText
		{
			set
			{
				this.loginIncentiveLabel.text = value;
			}
		}

		public string startButtonText
		{
			set
			{
				this.startButtonLabel.text = value;
			}
		}

		public IntroNewView()
		{
		}

		private void Cleanup()
		{
			Resources.UnloadUnusedAssets();
		}

		private void EnsureIntroView()
		{
			// Reuses an animation object that already carries the "IntroAnimation" tag, and loads
			// the prefab only when none is found.
			this._introAnimation = GameObject.FindGameObjectWithTag("IntroAnimation");
			if (this._introAnimation == null)
			{
				UnityEngine.Object obj = shaco.ResourcesEx.LoadResourcesOrLocal("Prefabs/Intro/IntroAnimation");
				this._introAnimation = UnityEngine.Object.Instantiate(obj) as GameObject;
				this._introAnimation.SetActive(true);
			}
			this._animatorView = this._introAnimation.GetComponentInChildren<IntroAnimatorView>();
			// This subscription is removed in OnAnimationFinished, which also clears
			// _animatorView.
			this._animatorView.onAnimationFinished += new Action(this.OnAnimationFinished);
		}

		private void OnAnimationFinished()
		{
			if (this._onAnimationFinished != null)
			{
				this._onAnimationFinished();
			}
			// Input is accepted again once the animation ends, so Start can be tapped again.
			this._acceptInput = true;
			if (this._animatorView != null)
			{
				this._animatorView.onAnimationFinished -= new Action(this.OnAnimationFinished);
				this._animatorView = null;
			}
			if (this._introAnimation != null)
			{
				UnityEngine.Object.Destroy(this._introAnimation);
				this._introAnimation = null;
			}
			// Unloading waits 0.5 seconds because Unity destroys objects only at the end of the
			// frame; unloading at once would still find the animation's assets in use.
			base.Invoke("Cleanup", 0.5f);
		}

		public override void Refresh()
		{
			this.EnsureIntroView();
			NGUITools.SetActive(base.gameObject, true);
			this._acceptInput = true;
			this.SetButtonsActive(true);
		}

		public override void Remove()
		{
			// Input is re-enabled even while the view is hidden, so the screen accepts Start as
			// soon as it is shown again.
			this._acceptInput = true;
			this.SetButtonsActive(false);
			if (this._introAnimation != null)
			{
				// The animation object is only deactivated here, not destroyed; EnsureIntroView
				// cannot find it by tag while it is inactive and loads a new one.
				this._introAnimation.SetActive(false);
			}
			NGUITools.SetActive(base.gameObject, false);
		}

		public void SetLoginIncentiveTextAction(bool isActive)
		{
			this.loginIncentiveLabel.gameObject.SetActive(isActive);
		}

		private void SetButtonsActive(bool active)
		{
			Animator component = this.buttons.GetComponent<Animator>();
			component.SetBool("active", active);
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

		public event Action onEdit
		{
			add
			{
				this._onEdit += value;
			}
			remove
			{
				this._onEdit -= value;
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

		public void OnStart()
		{
			if (this._acceptInput)
			{
				this._acceptInput = false;
				this.SetButtonsActive(false);
				// Needs _animatorView, which only EnsureIntroView sets and OnAnimationFinished
				// clears, so Refresh must run before each OnStart.
				this._animatorView.StartAnimation();
				this._onStart();
			}
		}
	}
}
