using UnityEngine;

namespace Alsanor.Tracking
{
	/// <summary>Starts and ends the tracking sessions as the app starts, pauses, comes back and quits.</summary>
	public class TrackingSession : MonoBehaviour
	{
		private bool _running;

		private void Start()
		{
			Begin();
		}

		private void OnApplicationPause(bool paused)
		{
			if (paused)
				End();
			else
				Begin();
		}

		private void OnApplicationQuit()
		{
			End();
		}

		private void Begin()
		{
			if (_running)
				return;
			_running = true;
			Tracking.StartSession();
		}

		private void End()
		{
			if (!_running)
				return;
			_running = false;
			Tracking.EndSession();
		}
	}
}
