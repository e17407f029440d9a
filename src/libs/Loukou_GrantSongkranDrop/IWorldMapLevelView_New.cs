/*
 * An interface with no members, so implementing it asks nothing of a class.
 */
namespace Alsanor.Hex4
{
	public interface IWorldMapLevelView_New
	{
	}
}
