/*
 * Spins its transform about Z by a given angle in per-frame fifths, or snaps it back to identity
 * in Init.
 */
using UnityEngine;
using System.Collections;

public class RotateableComponent : MonoBehaviour {

	public void Rotate(float rotation) {
		StartCoroutine(AnimateRotation(rotation));	
	}

	public void Init() {
       transform.localRotation = Quaternion.identity;
	}

	IEnumerator AnimateRotation(float targetRotation) {
		float progress = 0.0f;
		// Angles below -180 are shifted by 360, so -240 becomes 120.
		if(targetRotation < -180.0f) {
			targetRotation = 360 + targetRotation;
        }
		while (progress < 1.0f) {
			transform.Rotate(Vector3.forward, targetRotation / 5.0f);
			progress += 0.2f;
			yield return new WaitForEndOfFrame();
		}
	}
}
