/*
 * Unlock configs keyed by level for corners and for avatars, plus the unlock level of a menu entry
 * and the config of a level.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IUnlockConfigList : IUpdateable
	{
		IDictionary<int, IUnlockConfig> unlockCornerDic { get; }
		IDictionary<int, IUnlockConfig> unlockAvatarDic { get; }
		int GetUnlockLevel(UnlockEntryType type);
		IUnlockConfig GetUnlockConfig(int level);
	}
}
