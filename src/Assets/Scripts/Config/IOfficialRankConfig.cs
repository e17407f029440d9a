/*
 * Gives the official rank data listed for an activity id.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IOfficialRankConfig : IUpdateable
	{
		IList<OfficialRankData> GetPackageByActivityId(int id);
	}
}
