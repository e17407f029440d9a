/*
 * Invokes callback once, after more than delay seconds of frame time have passed. The command
 * retains itself so it outlives Execute, adds each frame's delta, then unsubscribes, calls back
 * and releases.
 */
using UnityEngine;
using strange.extensions.command.impl;
using System;

namespace Alsanor.Hex4
{
	public class DelayedExecution : strange.extensions.command.impl.Command 
	{
		[Inject]
		public float delay{ get; set; }

		[Inject]
		public System.Action callback{ get; set; }

		[Inject]
		public ITickService tickService { get; set; }

		public override void Execute ()	
		{
			tickService.onFrameUpdate += OnUpdate;

            this.Retain(); 

		}

		private float _secondsPassed;
		protected void OnUpdate(float deltaTime){
			_secondsPassed += deltaTime;

			// The comparison is strictly greater, so a delay of 0 fires on the first update with a
			// positive delta.
			if ( _secondsPassed > delay ){
				tickService.onFrameUpdate -= OnUpdate;
				callback.Invoke ();

				this.Release();
			}
		}
	}
}
