/*
 * Spirals the object into a target point. A SpiralIn event records the start position, the target
 * plus the shared offset, and the polar radius and angle from target to start. After the event
 * delay plus 0.2, Update sweeps the angle and shrinks the radius over 1.5 seconds. The caller is
 * told duration plus delay, which leaves out the 0.2 start wait.
 */
using UnityEngine;
using System.Collections;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class SpiralInAnimation : ComponentEventReceiverBase
	{
		protected static readonly Vector3 offset = new Vector3(0, 1.4f);

		bool _isAnimating;

		Vector3 _startPosition;
		Vector3 _targetPosition;
		float _startTime;

		float _radius;
		float _thetaStart;

		float duration = 1.5f;
		float angularSpeed = Mathf.PI * 2;
		float startDelay = 0.2f;

		void OnEnable() 
		{
			// Enabling or disabling the component drops any spiral in progress.
			_isAnimating = false;
		}

		void OnDisable() 
		{
			_isAnimating = false;
		}

		public override float OnEvent(ItemEvents.Event itemEvent)
		{
			float delta = 0.0f;
			if (itemEvent.id == ItemEventId.SpiralIn && itemEvent.options.ContainsKey("targetPosition")) {
				_startPosition = transform.position;
				_targetPosition = (Vector2)itemEvent.options["targetPosition"];
				_targetPosition += offset;

				Vector3 delt = _startPosition - _targetPosition;
				_radius = (float)System.Math.Sqrt(delt.x * delt.x + delt.y * delt.y);
				_thetaStart = (float)System.Math.Atan2(delt.y, delt.x);

				// Atan2 yields -π to π; adding 2π to negatives maps the angle into 0 to 2π.
				if (_thetaStart < 0) {
					_thetaStart += Mathf.PI * 2;
				}

				StartCoroutine(StartAnimation(itemEvent.delay));
				delta = duration + itemEvent.delay;
			}
			return delta;
		}

		IEnumerator StartAnimation(float delay)
		{
			yield return new WaitForSeconds(delay + startDelay);
			_startTime = Time.time;
			_isAnimating = true;
		}

		void Update()
		{
			if (_isAnimating) {
				float time = Time.time - _startTime;
				if(time >= duration) _isAnimating = false;
				// Time is clamped so the last frame draws the exact end pose.
				time = time > duration ? duration : time;

				EquationDelegate theta = Equations.QuadEaseOut;
				// The angle offset is elapsed time multiplied by an eased value toward 2π.
				float thetaNow = _thetaStart + time * theta(time, duration, 0, angularSpeed);
				EquationDelegate radius = Equations.QuadEaseIn;
				// The radius is scaled by one minus an eased value between 0 and 1, so the object
				// closes on the target as that value rises.
				float radiusNow = _radius * (1 - radius(time, duration, 0, 1));

				transform.position = new Vector3(_targetPosition.x + radiusNow * Mathf.Cos(thetaNow),
				                                 _targetPosition.y + radiusNow * Mathf.Sin(thetaNow),
				                                 _targetPosition.z);
			}
		}
	}
}
