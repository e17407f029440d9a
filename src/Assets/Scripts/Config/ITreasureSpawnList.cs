/*
 * Gives, for a level id, the index of the treasure box to drop.
 */
namespace Alsanor.Hex4
{
	public interface ITreasureSpawnList : IUpdateable
	{
		int GetBoxIndex(int levelId);
	}
}
