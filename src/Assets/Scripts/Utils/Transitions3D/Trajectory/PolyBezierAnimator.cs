/*
 * Moves this object along a PolyBezier each frame once running, either from Start when
 * startOnWakeUp is set or after Play. The curve time comes from the clamp mode and timing mode,
 * and the curve point is converted from the curve's local space to world space. onStarted is
 * raised on the first running frame with a subscriber, which ProjectileView uses to show its body.
 */
using UnityEngine;
using System;

namespace GalveTor {
	public class PolyBezierAnimator : MonoBehaviour {
		public PolyBezier curveToFollow = null;
		public bool rotateInCurveDirection = false;
		public float speed = 1.0f;
		public float duration = 1.0f;
		public bool startOnWakeUp = false;
		private bool _running = false;
		/// <summary>
		/// Set only after onStarted is actually invoked, so a handler added later still fires once
		/// on its first running frame.
		/// </summary>
		private bool _started = false;
		private float _startTime = -1.0f;
		public ClampType clampType;
		public Timing timingType;

        public Action onStarted { get; set; }

		void Start () {
			if(startOnWakeUp)
				_running = true;
		}
		
		void Update () {
			if(_running && curveToFollow != null) {
                if (!_started && onStarted!=null)
                {
                    onStarted();
                    _started = true;
                }

                float value = 0.0f;
				// With Time timing, speed is curve passes per second; otherwise one pass takes
				// duration seconds. PingPong and Loop follow absolute Time.time, so Loop at
				// Time.time 5 with duration 2 gives 2.5 % 1 = 0.5. Once counts from its first
				// running frame, so speed 0.5 reaches 0.5 after one second and then stays at 1.
				switch(clampType) {
					case ClampType.PingPong:
						if(timingType == Timing.Time)
							value = Mathf.PingPong(Time.time*speed, 1.0f);
						else
							value = Mathf.PingPong(Time.time/duration, 1.0f);
						break;
					case ClampType.Loop:
						if(timingType == Timing.Time)
							value = (Time.time*speed)%1.0f;
						else
							value = (Time.time/duration)%1.0f;
						break;
					case ClampType.Once:
						// The start time is recorded only on the first Once frame, using -1 as the
						// "not started" marker.
						if(_startTime == -1.0f)
							_startTime = Time.time;

						if(timingType == Timing.Time)
							value = Mathf.Clamp((Time.time-_startTime)*speed, 0.0f, 1.0f);
						else
							value = Mathf.Clamp((Time.time-_startTime)/duration, 0.0f, 1.0f);
						break;
				}

				// GetPointAtTime returns points in the curve's local space, so they are
				// transformed by the curve object's transform.
				transform.position = curveToFollow.transform.TransformPoint(curveToFollow.GetPointAtTime(value));
				if(rotateInCurveDirection)
					transform.rotation = Quaternion.FromToRotation(Vector2.up, curveToFollow.GetTangentAtTime(value));
			}
		}

        public void Play()
        {
            _running = true;
        }
	}
}
