/*
 * A Facebook user's level scores and request timers, looked up by level number or by level index.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IFacebookUser
	{
		int GetRequestTimer(string requestType);
		int GetScore(int levelNum);
		int GetScoreForLevel(int levelIndex);
		bool HasScoreForLevel(int levelIndex);
		int maxLevelIndex { get; }
		List<int> levelScores { get; }
	}
}
