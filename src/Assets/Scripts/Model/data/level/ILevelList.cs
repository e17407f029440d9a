/*
 * The list of levels and the place of play: the current level, challenge and challenge map, the
 * serial levels, the event map flag, edits to the list (SetLevel, Delete, MoveBy) and Serialize to
 * write it back.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public interface ILevelList : IUpdateable
	{
		void SetLevel(ILevel levelData);
		int currentLevelIndex { get; set; }
		int currentChallengeID { get; set; }
		int currentChallengeMapID { get; set; }
		System.Collections.Generic.List<int> serialLevelLevels { get; set; }
		bool isInEventMap { get; set; }
		int initTreasureBoxCount { get; set; }
		Dictionary<int,LongChallengeLevelView> longchallengeOpenedLevelIDs { get; set; }
		IList<ILevel> levels { get; }
		ILevel level { get; }
		void UpdateLevelUnit(JSONNode data);
		void Delete(int index);
		int MoveBy(int index, int steps);
		IDictionary<string,object> Serialize();
	}
}
