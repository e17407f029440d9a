// Stand-in for FingerGestures' ContinuousGesturePhase (FingerGestures is not served by any registry here).

// The phase of a continuous gesture (a drag) in the event being delivered.
public enum ContinuousGesturePhase
{
	Started,
	Updated,
	Ended,
}
