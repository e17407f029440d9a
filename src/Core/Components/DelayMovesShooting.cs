/*
 * A component that holds one move delta, deltaMoves.
 */
namespace Alsanor.Hex4
{
	public class DelayMovesShooting : Hex4Component
	{
		public int deltaMoves { get; set; }
	}
}
