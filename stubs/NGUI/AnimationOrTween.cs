// Stand-in for NGUI's AnimationOrTween namespace (NGUI is not served by any registry here).
namespace AnimationOrTween
{
	// Which way a tween plays (NGUI's numbers).
	public enum Direction
	{
		Reverse = -1,
		Forward = 1,
	}
}
