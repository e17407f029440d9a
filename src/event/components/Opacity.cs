/*
 * Alpha and tween time, set together when tutorial overlays fade out.
 */
namespace Alsanor.Hex4
{
	public class Opacity : Hex4Component
	{
		public Opacity()
		{
		}

		public float alpha { get; set; }

		public float tweenTime { get; set; }
	}
}
