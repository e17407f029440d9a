/*
 * Exports every loaded level as JSON files under the Resources/Configuration folder of the data
 * path. Execute sorts levels by number and routes each into a normal, mini, event or test group by
 * its LevelType. It writes full groups as numbered chunk files during the loop and the partial
 * remainders after it. SaveLevels wraps each chunk under a "content" key, and SaveFile formats the
 * JSON with JsonFormatter before writing.
 */
using System;
using System.Collections.Generic;
using strange.extensions.command.impl;
using LitJson;
using System.IO;
using UnityEngine;

namespace Alsanor.Hex4 {

	public class WriteLevelsToDisk : Command {
		const int LEVEL_NUMBER_FOR_EACH_UNIT = 240;
		const int TEST_LEVEL_NUMBER_FOR_EACH_UNIT = 9999;

		[Inject]
		public ILevelList levelList { get; set; }

		public override void Execute ()
		{
			var allLevels = new List<ILevel> (levelList.levels);
			// Sorting first makes each chunk file hold an ascending run of level numbers.
			allLevels.Sort ((ILevel a, ILevel b) => {
				return a.levelNum.CompareTo(b.levelNum);
			});

			var normalLevels = new List<ILevel> ();
			var miniLevels = new List<ILevel> ();
			var eventLevels = new List<ILevel>();
			var testLevels2 = new List<ILevel>();
			var testLevels = new List<ILevel>[9]; 
			for (int i = 0; i < testLevels.Length; i++) {
				testLevels [i] = new List<ILevel> ();
			}

			const string parentPath = "/Resources/Configuration/";

			int normalLevelUnitCount = 0;
			int miniLevelUnitCount = 0;
			int eventLevelUnitCount = 0;

			for (int i = 0; i < allLevels.Count; i++) {
				var level = allLevels [i];
				var levelNumberIndex = level.levelNum - 1;
				var levelTypeID = LevelType.GetLevelType(levelNumberIndex);

				// Levels whose type matches none of these branches are not written to any file.
				if (levelTypeID == LevelType.TypeID.Normal) {
					// The check runs before adding, so the 241st normal level flushes levels 1 to
					// 240 as normal_level_1 and starts the next chunk; the mini and event groups
					// work the same way.
					if (normalLevels.Count == LEVEL_NUMBER_FOR_EACH_UNIT) {
						normalLevelUnitCount++;
						SaveLevels (parentPath + "normal_level_" + normalLevelUnitCount, normalLevels);
						normalLevels.Clear ();
					}
					normalLevels.Add (level);
				} else if (levelTypeID == LevelType.TypeID.Mini) {
					if (miniLevels.Count == LEVEL_NUMBER_FOR_EACH_UNIT) {
						miniLevelUnitCount++;
						SaveLevels (parentPath + "mini_level_" + miniLevelUnitCount, miniLevels);
						miniLevels.Clear ();
					}
					miniLevels.Add (level);
				} else if (levelTypeID == LevelType.TypeID.Activity || levelTypeID == LevelType.TypeID.Treasure || levelTypeID == LevelType.TypeID.EventSpecial || levelTypeID == LevelType.TypeID.Serial || levelTypeID == LevelType.TypeID.LongChallenge) {
					if (eventLevels.Count == LEVEL_NUMBER_FOR_EACH_UNIT) {
						eventLevelUnitCount++;
						SaveLevels(parentPath + "event_level_" + eventLevelUnitCount, eventLevels);
						eventLevels.Clear();
					}
					eventLevels.Add(level);
				} else if (levelTypeID == LevelType.TypeID.Test) {
					// Test units are ten-thousand ranges: index k takes levelNum from (k+1)*10000
					// to (k+1)*10000+9999. Level 23456 goes to index 1 and is written as
					// test_level_2, and a test level outside 10000 to 99999 is not written.
					for (int unitIndex = 0; unitIndex < testLevels.Length; unitIndex++) {
						if (level.levelNum >= (unitIndex + 1) * 10000 && level.levelNum <= ((unitIndex + 1) * 10000 + TEST_LEVEL_NUMBER_FOR_EACH_UNIT)) {
							testLevels [unitIndex].Add (level);
						}
					}
				} 

			}
			testLevels2.Clear ();
			for (int unitIndex = 0; unitIndex < testLevels.Length; unitIndex++) {
				if (testLevels [unitIndex].Count != 0) {
					SaveLevels (parentPath + "test_level_" + (unitIndex + 1), testLevels [unitIndex]);
				}
			}

			// Remainders are flushed after the loop, so the last file in each series may hold
			// fewer than 240 levels.
			if (normalLevels.Count > 0) {
				normalLevelUnitCount++;
				SaveLevels (parentPath + "normal_level_" + normalLevelUnitCount, normalLevels);
				normalLevels.Clear ();
			}

			if (miniLevels.Count > 0) {
				miniLevelUnitCount++;
				SaveLevels (parentPath + "mini_level_" + miniLevelUnitCount, miniLevels);
				miniLevels.Clear ();
			}
			if (eventLevels.Count > 0) {
				eventLevelUnitCount++;
				SaveLevels (parentPath + "event_level_" + eventLevelUnitCount, eventLevels);
				eventLevels.Clear ();
			}
		}

		void SaveLevels( string path , List<ILevel> list ) {
			var dict = Serialize(list);
			SaveFile (path + ".json", dict);
		}

		void SaveFile ( string path, IDictionary<string,object> dict ) {
			string jsonString = LitJson.JsonMapper.ToJson (dict,false);
			jsonString = JsonFormatter.FormatJson(jsonString);
			File.WriteAllText (Application.dataPath + path, jsonString);
		}

		IDictionary<string,object> Serialize (List<ILevel> unit_levels) {
			Dictionary<string,object> retVal = new Dictionary<string, object>();
			retVal["content"] = GetLevelData(unit_levels);
			return retVal;
		}

		IDictionary<string,object> GetLevelData(List<ILevel> unit_levels ) {
			SortedDictionary<string,object> dict = new SortedDictionary<string, object>();

			int numLevels = unit_levels.Count;
			
			for (int numIndex = 0 ; numIndex < numLevels ; numIndex++ ) {
				var level = unit_levels[numIndex];

				int levelNumber = level.levelNum;
				int levelNumIndex = levelNumber - 1;

				IDictionary<string,object> levelSerialized = level.Serialize();
				// The key is the zero-based index padded to four digits: levelNum 7 becomes "0006"
				// and "n" is set to 6. Two levels with the same number leave only the later one.
				levelSerialized["n"] = levelNumIndex;
				dict[levelNumIndex.ToString("0000")] = levelSerialized;
			}

			return dict;
		}

		public void SaveOldLevelConfig() {
			var dict = levelList.Serialize();
			string json = LitJson.JsonMapper.ToJson (dict,false);
			json = JsonFormatter.FormatJson(json);
			string levelConfigFilePath = "/Resources/Configuration/levels.json";
			File.WriteAllText (Application.dataPath + levelConfigFilePath, json);
		}

	}

}
