/*
 * Looks up the unlock config of a level by its number; refreshed as IUpdateable.
 */
namespace Alsanor.Hex4
{
	public interface ILevelUnlockList : IUpdateable
	{
		ILevelUnlock GetLevelUnlockConfig(int level);
	}
}
