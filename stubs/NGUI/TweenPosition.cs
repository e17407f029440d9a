// Stand-in for NGUI's TweenPosition (NGUI is not served by any registry here).
using UnityEngine;

// Tweens the local position of its object.
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = from * (1f - factor) + to * factor;
	}
}
