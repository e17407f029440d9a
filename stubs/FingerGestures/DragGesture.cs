// Stand-in for FingerGestures' DragGesture (FingerGestures is not served by any registry here).
using UnityEngine;

// A drag, delivered as the message "OnDrag" in each phase (see FingerGestures.SimulateDrag).
public class DragGesture
{
	public GestureRecognitionState State { get; internal set; }

	public ContinuousGesturePhase Phase { get; internal set; }

	// The object under the finger now, and where the drag began.
	public GameObject Selection { get; internal set; }

	public GameObject StartSelection { get; internal set; }

	// The move since the last event, and since the drag began.
	public Vector2 DeltaMove { get; internal set; }

	public Vector2 TotalMove { get; internal set; }
}
