/*
 * Returns a treasure for a box id, given gotIdDic.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface ITreasureBoxList : IUpdateable
	{
		ITreasureBox GetTreasure(int boxId, Dictionary<int,int> gotIdDic);
	}
}
