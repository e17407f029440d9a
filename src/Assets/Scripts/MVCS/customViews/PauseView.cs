/*
 * Pause menu view. The resume, quit and replay buttons each pass the UI lock, then raise their
 * event after a short delay. A shared transition flag stops a second button from acting during
 * that delay. It also forwards setup of the sound and music toggles.
 */
using System;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class PauseView : WireableView, IPauseView
    {
		public OptionButtonView soundOption;
		public OptionButtonView musicOption;

		/// <summary>
		/// Set when any button starts its delayed action and cleared inside the callback, just
		/// before the event is raised.
		/// </summary>
		bool _inTransition;

        public event Action onResume;
        public event Action onQuit;
        public event Action onReplay;

        public string pausedTitleText{ private get; set; }
        public string buttonQuitText {  private get; set; }
        public string buttonResumeText {  private get; set; }

        public string buttonReplayText {  private get; set; }

        void Start()
        {

			_inTransition = false;
		}

		public void OnResume()
		{
			if (!_inTransition)
			{
				if (!LockUI(0.4f))
				{
					return;
				}
				_inTransition = true;
				// The flag is cleared before onResume is raised, so a handler that keeps the view
				// open can accept the next press.
				StartCoroutine(DelayInvoke(
					() => {
						_inTransition = false;
						onResume();
					}
					, 0.2f));
			}
		}

		public void OnQuit()
		{
			if (!_inTransition)
			{
				if (!LockUI(0.4f))
				{
					return;
				}
				_inTransition = true;
				StartCoroutine(DelayInvoke(
					() => {
						_inTransition = false;
						onQuit();
					}
					, 0.2f));
			} 
		}

		public void OnReplay()
		{
			if (!_inTransition)
			{
				if (!LockUI(0.4f))
				{
					return;
				}
				_inTransition = true;
				StartCoroutine(DelayInvoke(
					() => {
						_inTransition = false;
						onReplay();
					}
					, 0.2f));
			}
		}

		public void InitSoundOption(bool isOn, string optionText, string leftText, string rightText, Action<bool> handler )
		{
			// Forwards to the toggle, which takes the initial state and adds the handler.
			soundOption.Init(isOn, optionText, leftText, rightText, handler);
		}

		public void InitMusicOption(bool isOn, string optionText, string leftText, string rightText, Action<bool> handler )
		{
			musicOption.Init(isOn, optionText, leftText, rightText, handler);
		}
        
    }
}
