/*
 * Recomputes the current level's per-type winning conditions from its layer matrices, as a command
 * run with the level list and game config injected. Execute applies the boss rule and then five
 * marker-counting rules. Each rule edits the same typeWinningConditions dictionary in place and
 * may remove an entry when its marker no longer counts.
 */
using strange.extensions.command.impl;
using LitJson;
using UnityEngine;

namespace Alsanor.Hex4 {
	public class UpdateItemObjectiveSettings : Command {

		[Inject]
		public ILevelList levelList { get; set; }

		[Inject]
		public IGameConfig gameConfig { get; set; }

		public override void Execute ()
		{
			UpdateBossObjective();
			UpdateBackgroundFieldObjective();
			UpdateCreatorObjective();
			UpdateLayeredObjective();
			UpdateCagedObjective();
			UpdateTapeObjective();
		}

		void UpdateBossObjective()
		{
			LevelMatrix typeMatrix = GetMatrix("items");
			int bossCount = typeMatrix.GetCountOf('$');

			ILevel level = levelList.level;

			var objectives = level.typeWinningConditions;

			// A boss objective needs both a '$' cell in the items layer and a boss name; otherwise
			// the entry is dropped.
			if (bossCount == 0 || string.IsNullOrEmpty(level.bossName))
			{
				objectives.Remove(ItemTypeId.Boss);
			}
			else
			{
				BossData boss = gameConfig.GetBoss(level.bossName);
				// An unknown boss name leaves the entry present with a value of 0 rather than
				// removing it.
				objectives[ItemTypeId.Boss] = boss == null ? 0 : 1;
			}
		}


		void UpdateBackgroundFieldObjective() {
			// Passing true makes background fields an objective whenever they are counted, even if
			// the level had no entry for them.
			UpdateExplicitObjective(ItemTypeId.BackgroundField, "fields", "X", true);
		}

		void UpdateCreatorObjective() {
			UpdateExplicitObjective(ItemTypeId.Creator, "fields", "C");
		}

		void UpdateLayeredObjective() {
			UpdateExplicitObjective(ItemTypeId.Layered, "items", "=");
		}

		void UpdateCagedObjective() {
			UpdateExplicitObjective(ItemTypeId.Caged, "covers", "#");
		}

		void UpdateTapeObjective() {
			UpdateExplicitObjective(ItemTypeId.Tape, "covers", "J");
		}

		void UpdateExplicitObjective(ItemTypeId typeId, string layerId, string configString, bool isAlwaysObjectiveWhenPresent = false) {
			ILevel level = levelList.level;
			UpdateExplicitObjective(level, typeId, layerId, configString, isAlwaysObjectiveWhenPresent );
		}
		
		LevelMatrix GetMatrix(string layerId)
		{
			ILevel level = levelList.level;
			var result = level.GetMatrix(layerId, "types");
			return result;
		}

		public static void UpdateExplicitObjective(ILevel level, ItemTypeId typeId, string layerId, string configString, bool isAlwaysObjectiveWhenPresent = false)
		{
			if (level == null)
			{
				Log.Warning("Level not set !");
				return;
			}

			var objectives = level.typeWinningConditions;
			int curObjectivCount;
			objectives.TryGetValue(typeId, out curObjectivCount);

			// Only the first character of configString is matched; an empty string would throw
			// here.
			char configChar = configString[0];


			// An existing entry is recounted only when positive, so a type that is not already an
			// objective stays off unless the flag is set.
			if (curObjectivCount > 0 || isAlwaysObjectiveWhenPresent) {
				LevelMatrix typeMatrix = level.GetMatrix(layerId, "types");
				LevelMatrix hitpointMatrix = level.GetMatrix(layerId, "hitpoints");
				int count = 0;
				int w = typeMatrix.width, h = typeMatrix.height;
				for (int r = 0; r < h; r++) {
					for (int c = 0; c < w; c++) {
						if (typeMatrix.Get (c, r) == configChar) {
							char c2 = hitpointMatrix.Get (c,r);
							// Each matching cell adds its hitpoint digit, '1' to '9'. For example,
							// two '#' covers with hitpoints '2' and '3' give 5, while '0' or
							// non-digits add nothing.
							if (c2 > '0' && c2 <= '9') {
								count += c2 - '0';
							}
						}
					}
				}
				if (count == 0) {
					objectives.Remove (typeId);
				} else {
					objectives[typeId] = count;
				}
			} else {
				objectives.Remove (typeId);
			}

		}
	}

}
