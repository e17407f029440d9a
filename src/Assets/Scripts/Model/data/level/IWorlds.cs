/*
 * Finds the World that a level index belongs to.
 */
namespace Alsanor.Hex4
{
	public interface IWorlds : IUpdateable
	{
		World GetWorldFor(int levelIndex);
	}
}
