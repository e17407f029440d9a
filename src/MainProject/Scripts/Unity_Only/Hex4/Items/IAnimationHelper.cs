/*
 * Queues a delayed animation for an index and the indices it affects.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IAnimationHelper
	{
		void AddDelayedAnimation(int index, IList<int> affectedIndices, float animationDelay, float baseDelay = 0);
	}
}
