/*
 * Positions itself locally and, on Play, activates and plays the clamp object's default animation.
 */
using UnityEngine;

public class ClampPosition : MonoBehaviour 
{
	public GameObject clamp;

	public void SetPosition(Vector3 pos) {
		transform.localPosition = pos;
	}

	public void Play() {
		gameObject.SetActive(true);
		clamp.GetComponent<Animation>().Play();
	}
}
