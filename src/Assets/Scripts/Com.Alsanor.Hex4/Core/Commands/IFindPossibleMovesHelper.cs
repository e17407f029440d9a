/*
 * Collects into possibleMoves the moves found at the given indices, with quitEarly and
 * checkAlwaysSwappable (true by default) as options.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IFindPossibleMovesHelper
	{
		void Execute(IList<PossibleMove> possibleMoves, IList<int> indices, bool quitEarly, bool checkAlwaysSwappable = true);
	}
}
