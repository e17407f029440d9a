/*
 * Component tagging an entity with its item type id.
 */
namespace Alsanor.Hex4
{
	public class ItemType : Hex4Component
	{
		public ItemTypeId id { get; set; }
	}
}
