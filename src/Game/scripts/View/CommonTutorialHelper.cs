/*
 * Invokes the assigned step callback on click, if one is set, then destroys this component so that
 * later clicks do nothing.
 */
using UnityEngine;
using System;
namespace Alsanor.Hex4 {
	public class CommonTutorialHelper : MonoBehaviour {
		public Action toNextStep {
			get;
			set;
		}

		void OnClick () {
			if (toNextStep != null) {
				toNextStep ();
			}
			Destroy (this);
		}
	}
}
