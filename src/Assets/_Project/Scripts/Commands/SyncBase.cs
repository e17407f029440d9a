/*
 * Base command for a network sync that either runs at once or polls frame by frame for up to
 * timeout seconds. Subclasses supply ReadData, TriggerSync and UpdateOnAuthenticated, and end the
 * command by calling Finish. Finish alone unhooks the frame handler, runs the callback and
 * releases the retained command.
 */
using System;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public abstract class SyncBase : Command
	{
		[Inject] public float timeout { get; set; }
		[Inject] public Action callback { get; set; }

		[Inject] public ISbsCoreService coreService { get; set; }
		[Inject] public IConfigService configService { get; set; }
		[Inject] public ITickService tickService { get; set; }

		[Inject] public UpdateAppUISignal updateAppUI { get; set; }

		protected float _secondsPassed;
		protected bool _syncTriggered;

		protected SyncBase () {}

		public override void Execute ()
		{
			Log.Info ("APP : SYNCING DATA WITH NETWORK ...");
			_secondsPassed = 0f;
			_syncTriggered = false;

			ReadData();

			if (timeout > 0f) // zero timeout means synchronous execution
			{
				tickService.onFrameUpdate += OnUpdate;
				// Retain keeps the command alive across frames until Finish calls Release.
				Retain ();
			}
			else
			{
				TriggerSync ();
			}
		}
		
		protected void OnUpdate (float deltaTime)
		{
			_secondsPassed += deltaTime;

			// The comparison is strict: with timeout 2 and frames of 1/30 s, the time-out fires
			// around the 61st frame. Until then, UpdateOnAuthenticated runs on every frame in
			// which the core service is authenticated.
			if (_secondsPassed > timeout)
			{
				Log.Info ("APP : SYNCING DATA TIME OUT " + _secondsPassed);
				Finish (false);
			}
			else if (coreService.state == AuthState.Authenticated)
			{
				UpdateOnAuthenticated();
			}
		}

		protected void Finish (bool updated)
		{
			Log.Info ("APP : SYNCING DATA WITH NETWORK DONE");

			tickService.onFrameUpdate -= OnUpdate;
			
			// only update ui when user config was changed
			if (updated)
			{
				updateAppUI.Dispatch ();
			}
			
			callback.Invoke ();
			Release ();
		}
		
		protected abstract void ReadData();
		protected abstract void TriggerSync();
		protected abstract void UpdateOnAuthenticated();
	}
}
