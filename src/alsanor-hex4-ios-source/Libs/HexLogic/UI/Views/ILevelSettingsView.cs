/*
 * The level editor's settings dialog covers the level's title and number, moves, score and star
 * thresholds, companion, special item switches, spawning set and boss. Colour orders, spawn ratios
 * and objectives appear as rows. Each row is added by index with a sprite and a value, and its Get
 * method reads the value back by the same index. Close and the two calculate events pass control
 * back to the mediator.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface ILevelSettingsView : IWireableView
	{
		event Action onClose;
		event Action onCalculateMasteryValues;
		event Action onCalculateObjectiveValues;
		bool movesOver { get; set; }
		string title { get; set; }
		int minScore { get; set; }
		string levelNum { get; set; }
		bool copyLevel { get; set; }
		int selectedCompanion { get; set; }
		int companionCharge { get; set; }
		int moves { get; set; }
		int acsMin { get; set; }
		int acsMax { get; set; }
		int amountClimbers { get; set; }
		bool combinedColors { get; set; }
		bool bombs { get; set; }
		bool bullets { get; set; }
		bool rainbows { get; set; }
		bool merging { get; set; }
		IList<int> starThresholds { get; set; }
		/// <summary>
		/// The available names are set-only lists, and the chosen one is read back as a single
		/// name.
		/// </summary>
		List<string> availableSpawningSetNames { set; }
		string selectedSpawningSetName { get; set; }
		List<string> availableBossNames { set; }
		string selectedBossName { get; set; }
		void Reset();
		void AddColorOrder(int index, string spriteId, int ratio, ColorId colorID);
		void AddMinSpawnRatio(int index, string spriteId, int ratio, string typeID);
		void AddMaxSpawnRatio(int index, string spriteId, int ratio, string typeID);
		void AddTotalMaxSpawnRatio(int index, string spriteId, int ratio, string typeID);
		void AddTotalMinSpawnRation(int index, string spriteId, int ration, string typeID);
		void AddDirtSpawnRatio(int index, string spriteId, int ratio, string typeID);
		void AddColorObjective(int index, string spriteId, int count, ColorId colorID);
		void AddItemObjective(int index, string spriteId, int count, ItemTypeId typeID);
		void AddSkillObjective(int index, string skillType, int count);
		int GetColorOrder(int index);
		int GetDirtSpawnRatio(int index);
		int GetSpawnItemMin(int index);
		int GetSpawnItemMax(int index);
		int GetSpawnTotalItemMax(int index);
		int GetSpawnTotalItemMin(int index);
		int GetColorObjective(int index);
		int GetItemObjective(int index);
		int GetSkillObjective(int indx);
	}
}
