/*
 * Displays a score from Init options as text, optionally recolored.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using TMPro;

namespace Alsanor.Hex4
{
	public class ScoreEffectView : EffectView
	{
		public TextMeshPro textMesh;
	
		// Use this for initialization
		public override void Init (IDictionary<string, object> options)
		{
			// Requires a boxed int under "score"; a missing key or other type throws.
			textMesh.text = ((int) options["score"]).ToString();
			if (options.ContainsKey("color")) {
				textMesh.faceColor = (Color) options["color"];
			}
		}
	}
}
