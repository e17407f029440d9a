/*
 * A level's data: id, name and number, the move and energy limits, star thresholds with
 * GetStarsForScore, the winning conditions, companion and boss, the spawning settings by color and
 * item, and the board layers, reached by layer id, matrix name and cell. Update reads a level JSON
 * entry and Serialize writes one back in the same shape. Clone copies the level through that round
 * trip.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public interface ILevel
	{
		string id { get; set; }
		string name { get; set; }
		int levelNum { get; set; }

		int maxMoves { get; set; }
		int energy { get; set; }
		IList<int> starThresholds { get; set; }
		int GetStarsForScore(int score);

		IDictionary<ItemTypeId, int> typeWinningConditions { get; }
		IList<ColorWinningCondition> colorWinningConditions { get; }
		IDictionary<CompanionTypeId, int> skillWinningConditions { get; }
		int minScoreWinningCondition { get; set; }
		bool movesOver { get; set; }
		bool IsObjectiveType(ItemTypeId itemType);

		CompanionTypeId companionType { get; set; }
		int companionRequiredCharge { get; set; }
		string bossName { get; set; }
		bool hasBoss { get; }

		string spawningSetName { get; set; }
		IDictionary<ColorId, int> colorSpawnPercentages { get; }
		IList<ColorId> colorSpawningOrder { get; }
		int acsMin { get; set; }
		int acsMax { get; set; }
		bool superMergingEnabled { get; set; }
		IList<ItemTypeId> preventItems { get; }
		IDictionary<ItemTypeId, int> ensureItems { get; }
		IDictionary<string, int> itemSpawnPercentages { get; }
		IDictionary<string, int> itemSpawnMin { get; }
		IDictionary<string, int> itemSpawnMax { get; }
		IDictionary<string, int> itemTotalSpawnMin { get; }
		IDictionary<string, int> itemTotalSpawnMax { get; }

		int width { get; }
		int height { get; }
		string GetFromLayer(string layerId, string key, int x, int y);
		void SetToLayer(string layerId, string key, int x, int y, string value);
		LevelMatrix GetMatrix(string layerId, string key);

		void Update(JSONNode data);
		IDictionary<string, object> Serialize();
		ILevel Clone();
	}
}
