/*
 * Glides the effect from where it sits to the "targetPosition" option, a Vector2 raised by the
 * shared offset, whenever Init receives one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Alsanor.Hex4
{
	public class MergeGemsEffectView : EffectView
	{
		Vector3 startPosition;
		Vector3 targetPosition;

		// Use this for initialization
		public override void Init (IDictionary<string, object> options)
		{
			if(options.ContainsKey("targetPosition"))
			{
				Vector3 pos = (Vector2) options["targetPosition"];
				startPosition = transform.position;
				targetPosition = pos + offset;
				StartCoroutine(Move());
			}
		}

		IEnumerator Move()
		{
			float time = 0f;
			yield return new WaitForEndOfFrame();
			while (time < 1f) {
				// A rate of 2.5 makes the glide take about 0.4 seconds, and the clamp lands it
				// exactly on the target.
				time += Time.deltaTime * 2.5f;
				if(time > 1f)
					time = 1f;
				transform.position = Vector3.Lerp(startPosition, targetPosition, time);
				yield return new WaitForFixedUpdate();
			}
		}
	}
}
