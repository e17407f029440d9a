/*
 * Spawns one lightning bolt per target coordinate, one per physics step. Each bolt is cloned from
 * the hidden first child and aimed from this effect's position at the target plus the shared
 * offset.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Alsanor.Hex4
{
	public class RainbowElectricEffectView : EffectView
	{
		Vector3 targetPosition;
		List<Vector3> targetPositions;
		GameObject lightningBoltPrefab;
		Color targetColor = Color.magenta;


		void Awake()
		{
			// The first child serves as a template and is kept inactive, so only the clones show.
			lightningBoltPrefab = transform.GetChild(0).gameObject;
			lightningBoltPrefab.SetActive(false);
		}

		// Use this for initialization
		public override void Init (IDictionary<string, object> options)
		{
			if(options.ContainsKey("coordinates"))
			{
				// Coordinates must be a List<Vector3>; any other type yields null here.
				targetPositions = options["coordinates"] as List<Vector3>;
				if (options.ContainsKey("color")) {
					targetColor = (Color) options["color"];
				}
				StartCoroutine(Process());
			}
		}
		
		IEnumerator Process()
		{
			int index = 0;
			while (index < targetPositions.Count) {
				targetPosition = targetPositions[index] + offset;				
				
				GameObject lighning = Instantiate(lightningBoltPrefab) as GameObject;
				lighning.transform.position = gameObject.transform.position;

				LightningBolt lightnigBold = lighning.GetComponent<LightningBolt>();

				// Bolts take an offset relative to their own position, not a world position.
				Vector3 targetPos = targetPosition - lighning.transform.position;

				lightnigBold.SetTargetPos(targetPos);

				lighning.SetActive(true);
				
				yield return new WaitForFixedUpdate();
				index++;
			}
		}
	}
}
