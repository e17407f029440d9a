// Stand-in for FingerGestures' GestureRecognitionState (FingerGestures is not served by any registry here).

// Where a gesture stands: a drag is Started, then InProgress while the finger moves, then Ended.
public enum GestureRecognitionState
{
	Started,
	InProgress,
	Ended,
}
