/*
 * Component holding an item's remaining hit point amount.
 */
namespace Alsanor.Hex4
{
	public class Hitpoints : Hex4Component
	{
		public int amount { get; set; }
	}
}
