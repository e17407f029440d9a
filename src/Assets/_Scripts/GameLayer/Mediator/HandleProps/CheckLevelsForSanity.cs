/*
 * Repairs level data in place against the game config. For each level, an unknown boss name or
 * spawning set name is logged as an error and replaced by the first entry the config offers, if it
 * offers any. Each level runs in its own try block, so an exception on one level is logged with
 * its name and id, and the remaining levels are still checked.
 */
namespace Alsanor.Hex4
{
	using System;
	using strange.extensions.command.impl;
	using UnityEngine;

	/// <summary>
	/// Ensures that the levels have valid parameters.
	/// This is here to prevent mishaps when the levels are not configured correctly.
	/// </summary>
	public class CheckLevelsForSanity : Command
	{
		#region command parameters
		[Inject]
		public ILevelList levels { get; set; }		

		[Inject]
		public IGameConfig gameConfig { get; set; }
		#endregion

		#region IStartable
		public override void Execute ()
		{
            // The zero-based index i is the level number that Warn prints.
            for (int i = 0,n = levels.levels.Count; i < n; i++){
                ILevel l = levels.levels[i];
				try {
                    CheckBoss(l, i);
                    CheckSpawningSet(l, i);
				} catch (Exception e) {
					Log.Info("CHECK LEVELS FAILED FOR " + l.name + " (" + l.id + "), EXCEPTION = " + e.Message);
				}
			}
		}
		#endregion

        private void CheckBoss(ILevel level, int number){
            // A null, empty or "0" boss name counts as having no boss, so it is not looked up.
            if (!string.IsNullOrEmpty(level.bossName) && level.bossName != "0" && gameConfig.GetBoss(level.bossName) == null){
				Warn (number, "The boss " + level.bossName + " isn't present in the game.json. Using default value.");
                // With no bosses configured, the unknown name stays on the level after the error
                // is logged.
                if (gameConfig.bosses.Count > 0) {
                    level.bossName = gameConfig.bosses [0].name;
                }
			}
        }

        private void CheckSpawningSet(ILevel level, int number){
            // Unlike CheckBoss, empty names get no exemption here; every spawning set name is
            // looked up.
            if (gameConfig.GetSpawiningSet(level.spawningSetName) == null){
				Warn (number, "The spawning set " + level.spawningSetName + " isn't present in the game.json. Using default value.");
                if (gameConfig.availableSpawningSets.Count > 0) {
                    level.spawningSetName = gameConfig.availableSpawningSets [0];
                }
			}
        }

		private void Warn(int num, string msg){
			Log.Error ("Level " + num + " is invalid. " + msg);
		}
	}
}
