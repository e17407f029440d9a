/*
 * Tracks whether the app is in the foreground or background from Unity's pause callback and, in
 * Unity mode, dispatches a signal on each change.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class LifeCycleService : MonoBehaviour, ILifeCycleService
	{
		public enum Mode
		{
			Unity = 0,
			Native = 1
		}
		public enum State
		{
			Foreground = 0,
			Background = 1
		}
		Mode _mode;
		public State state{ get; private set; }
		public Mode mode
		{
			get
			{
				return _mode;
			}
			set
			{
				_mode = value;
			}
		}
		public AwakeFromBackgroundSignal awakeFromBackgroundSignal{ get; set; }
		public GoToBackgroundSignal goToBackgroundSignal{ get; set; }
		public LifeCycleService()
		{
			// Unity is also the enum's default value of 0.
			mode = Mode.Unity;
		}
		void OnApplicationPause(bool paused)
		{
			// False means the app is resuming; state changes in both modes, but the signals fire
			// only in Unity mode and only once they have been set.
			if (!paused)
			{
				state = State.Foreground;
				OnAwakeFromBackground();
			} 
			else
			{
				state = State.Background;
				OnGotToBackground();
			}
		}

		void OnAwakeFromBackground()
		{
			Log.Info("LIFE CYCLE : AWAKE FROM BACKGROUND [" + mode + "]");
			if (awakeFromBackgroundSignal != null && mode == Mode.Unity)
			{
				awakeFromBackgroundSignal.Dispatch ();
			}
		}

		void OnGotToBackground()
		{
			Log.Info("LIFE CYCLE : GO TO BACKGROUND [" + mode + "]");
			if (goToBackgroundSignal != null && mode == Mode.Unity)
			{
				goToBackgroundSignal.Dispatch ();
			}
		}

		void OnApplicationQuit()
		{
			Log.Info("LIFE CYCLE : QUIT APP " + mode);

		}
	}
}
