namespace GalveTor {
	// What sets a PolyBezierAnimator's pace: its speed (Time) or its duration.
	public enum Timing {
		Time,
		Duration,
	}
}
