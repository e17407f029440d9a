/*
 * Holds the objectives' progress and the round's completion percentage.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IScoreAndObjectivesUpdatedArgs
	{
		IList<ObjectiveProgress> progress { get; set; }
		float completionPercentage { get; set; }
	}
}
