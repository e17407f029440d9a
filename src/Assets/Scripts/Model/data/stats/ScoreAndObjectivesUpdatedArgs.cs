/*
 * Carries a settable list of objective progress entries and an overall completion percentage.
 */
using System.Collections;
using System.Collections.Generic;

using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class ScoreAndObjectivesUpdatedArgs : IScoreAndObjectivesUpdatedArgs
    {
        public IList<ObjectiveProgress> progress { get; set; }

        public float completionPercentage { get; set; }
    }
}
