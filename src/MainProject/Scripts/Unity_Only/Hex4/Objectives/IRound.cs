/*
 * Per-round game state: moves against maxMoves, cascades, objective hitpoints and progress, game
 * mode, paused phase, hint, drag and pipe flags, illegal moves and the last action. It also keeps
 * special-item lengths and extra winning conditions per item type, color order and spawn
 * percentages, picks a random item from string-keyed percentages or a random color, and adds or
 * removes excluded colors.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IRound
	{
		bool isUserDrag { get; set; }
		bool isPipeMove { get; set; }
		bool createPossibleMove { get; set; }
		int maxMoves { get; set; }
		int moves { get; set; }
		int cascades { get; set; }
		int initialObjectiveHitpoints { get; set; }
		int objectiveHitpoints { get; set; }
		float progress { get; set; }
		int comboMinLength { get; set; }
		GameMode gameMode { get; set; }
		PhaseType pausedPhase { get; set; }
		bool showHint { get; set; }
		int illegalMoves { get; set; }
		LastActionType lastActionType { get; set; }
		IDictionary<ColorId, int> colorSpawnPercentages { get; set; }
		int specialMinLength { get; }
		IList<ColorId> colorOrder { get; set; }
		void AddSpecialLength(ItemTypeId typeId, int length);
		int GetSpecialLength(ItemTypeId typeId);
		void AddToWinningCondition(ItemTypeId itemId, int amount);
		int GetExtraWinningCondition(ItemTypeId itemId);
		string GetRandomItem(IDictionary<string, int> spawnPercentages);
		ColorId GetRandomColor(bool ignorePercentages);
		void AddExcludesColor(ColorId id);
		void RemoveExcludeColor(ColorId id);
	}
}
