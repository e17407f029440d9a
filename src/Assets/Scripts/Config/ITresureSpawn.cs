/*
 * One level's treasure spawn, whose GetBoxIndex draws a box index by weight, as TresureSpawn does.
 */
namespace Alsanor.Hex4
{
	public interface ITresureSpawn : IUpdateable
	{
		int levelID { get; }
		int GetBoxIndex();
	}
}
