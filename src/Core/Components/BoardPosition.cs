/*
 * A component that places an entity at an index on a board layer.
 */
namespace Alsanor.Hex4
{
	public class BoardPosition : Hex4Component
	{
		public LayerId layerId { get; set; }
		public int index { get; set; }
	}
}
