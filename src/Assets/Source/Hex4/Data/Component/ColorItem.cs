/*
 * Component holding an item's ColorId, which move creation reads and rewrites in place to recolor
 * items.
 */
namespace Alsanor.Hex4
{
	public class ItemColor : Hex4Component
	{

		public ItemColor()
		{
		}

		public ColorId id { get; set; }
	}
}
