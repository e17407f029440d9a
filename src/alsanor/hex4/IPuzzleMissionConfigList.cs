/*
 * Looks up puzzle missions by picId, or lists them by type.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IPuzzleMissionConfigList : IUpdateable
	{
		IPuzzleMissionConfig GetPuzzleMission(int picId);
		IList<IPuzzleMissionConfig> GetPuzzleMissionListByType(int type);
	}
}
