/*
 * Intro screen contract: start, first-start, login and music events, plus StartGame and a login
 * flag.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IIntroView : IWireableView
	{
		bool isGPGCLogin { set; }
		event Action onFirstStart;
		event Action onLoginGPGC;
		event Action onPlayerBtnMusic;
		event Action onStart;
		void StartGame();
	}
}
