/*
 * A move's timing, as a settable delay and duration.
 */
namespace Alsanor.Hex4
{
	public interface IMoveTime
	{
		float delay { get; set; }
		float duration { get; set; }
	}
}
