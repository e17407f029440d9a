/*
 * Moves the effect through a list of target coordinates in order. Each leg is a linear glide from
 * the previous target, and each leg waits for the one before it to finish.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Alsanor.Hex4
{
	public class RainbowRayEffectView : EffectView
	{
		Vector3 startPosition;
		Vector3 targetPosition;
		List<Vector3> targetPositions;

		static readonly float EFFECT_TIME = 1.0f;
		static readonly float MIN_TIME = 0.2f;
		/// <summary>
		/// Per-leg time is 1 divided by the target count, capped at 0.2: 3 targets give 0.2 each
		/// and 10 give 0.1.
		/// </summary>
		float timePerGem { get { return Mathf.Min(EFFECT_TIME / targetPositions.Count, MIN_TIME); } }

		// Use this for initialization
		public override void Init (IDictionary<string, object> options)
		{
			if(options.ContainsKey("coordinates"))
			{
				targetPositions = options["coordinates"] as List<Vector3>;
				startPosition = transform.position;
				StartCoroutine(Process());
			}
		}

		IEnumerator Process()
		{
			for (int index = 0; index < targetPositions.Count; index++) {
				targetPosition = targetPositions[index] + offset;
				yield return StartCoroutine(Move());
				// The next leg starts where this one ended.
				startPosition = targetPosition;
			}
		}
		
		IEnumerator Move()
		{
			float time = 0f;
			while (time < timePerGem) {
				time += Time.deltaTime;
				if(time > timePerGem)
					time = timePerGem;
				transform.position = Vector3.Lerp(startPosition, targetPosition, time / timePerGem);
				yield return new WaitForEndOfFrame();
			}
       }
	}
}
