/*
 * A component that holds one count for its entity.
 */
namespace Alsanor.Hex4
{
	public class TreasureBlood : Hex4Component
	{
		public int count { get; set; }
	}
}
