/*
 * A component that holds a single round count for its entity.
 */
namespace Alsanor.Hex4
{
	public class RoundCount : Hex4Component
	{
		public int roundCount { get; set; }
	}
}
