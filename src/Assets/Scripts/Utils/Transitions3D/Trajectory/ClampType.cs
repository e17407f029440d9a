namespace GalveTor {
	// How a PolyBezierAnimator runs along its curve.
	public enum ClampType {
		PingPong,
		Loop,
		Once,
	}
}
