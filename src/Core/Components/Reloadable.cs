/*
 * A component listing the ids of the components to reload.
 */
namespace Alsanor.Hex4
{
	public class Reloadable : Hex4Component
	{
		public int[] componentIdsToReload { get; set; }
	}
}
