/*
 * Executes with a combo list, a list of indices and a quit-early flag.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IFindCombosHelper
	{
		void Execute(IList<Combo> combos, IList<int> indices, bool quitEarly);
	}
}
