/*
 * Origin and target cell indices of a swap, and whether a drag has started.
 */
namespace Alsanor.Hex4
{
	public class Move : ICurrentMove
	{
		public Move()
		{
		}

		public int origin { get; set; }
		public int target { get; set; }
		public bool dragStarted { get; set; }

		[PostConstruct]
		public void Reset()
		{
			origin = 0;
			target = 0;
			dragStarted = false;
		}
	}
}
