/*
 * The move in progress: its origin, its target and whether a drag has started.
 */
namespace Alsanor.Hex4
{
	public interface ICurrentMove
	{
		int origin { get; set; }
		int target { get; set; }
		bool dragStarted { get; set; }
	}
}
