/*
 * Holds level configs, finds one by level, and takes activity and level list updates.
 */
namespace Alsanor.Hex4
{
	public interface ICustomLevelDic : IUpdateable
	{
		void UpdateActivityConfig(IActivity activity);
		ICustomLevel GetItemByLevel(int level);
		void UpdateLevelListScore(ILevelList levelList);
	}
}
