/*
 * The pause popup: resume, quit and replay events, its title and button texts, and sound and music
 * switches, each set up with its state, its texts and a bool handler.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IPauseView : IWireableView
	{
		event Action onResume;
		event Action onQuit;
		event Action onReplay;
		string pausedTitleText { set; }
		string buttonQuitText { set; }
		string buttonResumeText { set; }
		string buttonReplayText { set; }
		void InitSoundOption(bool isOn, string optionText, string leftText, string rightText, Action<bool> handler);
		void InitMusicOption(bool isOn, string optionText, string leftText, string rightText, Action<bool> handler);
	}
}
