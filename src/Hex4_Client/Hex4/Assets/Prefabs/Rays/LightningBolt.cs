/*
 * Stretches a tile transform from the bolt's origin toward a target offset, then destroys the
 * bolt. SetTargetPos points the tile's up axis along the offset and restarts the growth, and
 * Update eases its length and width over duration. The Timing coroutine, started in Start, steps
 * through a few frames, waits duration seconds, steps through a few more and then destroys the
 * object.
 */
using UnityEngine;
using System.Collections;

public class LightningBolt : MonoBehaviour {

	private float tween = 0f;
	public Transform rainbow_tile;
	public float duration;

	private float startScale;
	private float endScale;

	private float time = 0f;


	public void SetTargetPos(Vector3 targetPos)
	{
		time = 0f;
		startScale = 0.05f;
		this.rainbow_tile.rotation = Quaternion.FromToRotation (Vector3.up, targetPos);
		this.rainbow_tile.localScale = new Vector3 (4f, startScale, 1f);

		// Target length is half the offset's magnitude, so an offset of length 3 grows the Y scale
		// from 0.05 to 1.5.
		endScale = targetPos.magnitude/2f;
	}

	public void Start() {
		StartCoroutine(Timing());
	}

	IEnumerator Timing() {
		while (tween < 1f) {
			tween += 0.2f;
			yield return new WaitForEndOfFrame ();
		}
		yield return new WaitForSeconds (duration);
		while (tween > 0f) {
			tween -= 0.2f;
			yield return new WaitForEndOfFrame ();
		}

		AutoDestroy();
		yield return null;
	}

	void Update() {
		if (this.rainbow_tile != null) {
			if (time < duration) {

				Alsanor.Utils.EquationDelegate ease = Alsanor.Utils.Equations.QuadEaseInOut;

				float scale = endScale - startScale;
				float scaleY = 2f;

				float tweenedMoveScale = 0f;
				float tweenedMoveScaleY = 0f;

				tweenedMoveScale = startScale + ease (time, duration, 0f, scale);
				// Width eases from 2 toward 4 over the same time as the length.
				tweenedMoveScaleY = 2f + ease (time, duration, 0f, scaleY);

				this.rainbow_tile.localScale = new Vector3 (tweenedMoveScaleY, tweenedMoveScale, 1f);

				time += Time.deltaTime;
			}

		}
	}

	private void AutoDestroy() {
		Destroy (gameObject);
	}
}
