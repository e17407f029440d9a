/*
 * One animation and background pair with its list of forbidden positions.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IMP_Position_Forbidden : IUpdateable
	{
		int animationID { get; }
		int bgID { get; }
		List<int> GetForbiddenPos();
	}
}
