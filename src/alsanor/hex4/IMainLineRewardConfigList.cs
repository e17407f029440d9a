/*
 * Main line rewards kept in an int-keyed dictionary, with a lookup by level.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IMainLineRewardConfigList : IUpdateable
	{
		Dictionary<int, IMainLineRewardConfig> DicMainLineRewardConfig { get; }
		IMainLineRewardConfig GetConfigByLevel(int level);
	}
}
