/*
 * The game config read from JSON: its bosses by name and its spawning sets, the first of which a
 * new Level takes.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public interface IGameConfig
	{
		List<BossData> bosses { get; }
		void Update(JSONNode data);
		GameConfig.SpawingSet GetSpawiningSet(string name);
		List<string> availableSpawningSets { get; }
		BossData GetBoss(string name);
	}
}
