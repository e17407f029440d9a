/*
 * Reads level JSON through LevelList.Update, from a unit whose "content" maps keys to level
 * entries, and checks the resulting ILevel. A full entry must serialize back to its own text; an
 * entry with almost nothing takes LevelDefault's settings and layers, and edits to it reach its
 * clone but not those defaults.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;
using Xunit;

namespace Hex4.Tests
{
	// A level as ConfigService hands a level unit (normal_level_*, ...) to LevelList.Update, and as
	// WriteLevelsToDisk writes it back (ILevel.Serialize under "content").
	public class LevelTests
	{
		// one level's entry, its keys in the order Level.Serialize writes them
		const string LEVEL = @"{
			""id"": ""5f0c"", ""name"": ""Boss in the meadow"", ""n"": 4,
			""maxMoves"": 25, ""energy"": 1, ""starThresholds"": [1000, 3000, 6000],
			""typeWinningConditions"": { ""Boss"": 1, ""Dirt"": 12 },
			""colorWinningConditions"": [ { ""colors"": [""Color1"", ""Color3""], ""amount"": 20 } ],
			""skillWinningConditions"": { ""ColorCollect"": 2 },
			""minScoreWinningCondition"": 0, ""movesOver"": false,
			""companionType"": ""ColorCollect"", ""companionRequiredCharge"": 12, ""bossName"": ""slime"",
			""spawningSetName"": ""default"",
			""colorSpawnPercentages"": { ""Color0"": 16, ""Color1"": 16, ""Color3"": 8 },
			""colorSpawningOrder"": [""Color3"", ""Color0""],
			""acsMin"": 2, ""acsMax"": 6, ""superMergingEnabled"": false,
			""preventItems"": [""Bomb""], ""ensureItems"": { ""Climber"": 2 },
			""itemSpawnPercentages"": { ""Dirt_1"": 5 }, ""itemSpawnMin"": { ""Dirt_1"": 1 }, ""itemSpawnMax"": { ""Dirt_1"": 3 },
			""itemTotalSpawnMin"": { ""Key"": 0 }, ""itemTotalSpawnMax"": { ""Key"": 2 },
			""fields"": {
				""types"": [""-OOO-"", ""OOOOO"", ""OOOOO""], ""hitpoints"": [""00000"", ""00000"", ""00000""],
				""options"": [""-----"", ""-----"", ""-----""], ""colors"": [""     "", ""     "", ""     ""]
			},
			""items"": {
				""types"": [""-+++-"", ""oo$oo"", ""ooooo""], ""hitpoints"": [""00000"", ""00300"", ""00000""],
				""colors"": [""     "", ""     "", ""     ""], ""options"": [""-----"", ""-----"", ""-----""],
				""connections"": [""-----"", ""-----"", ""-----""]
			},
			""covers"": {
				""types"": [""-----"", ""#----"", ""-----""], ""hitpoints"": [""00000"", ""20000"", ""00000""],
				""options"": [""-----"", ""-----"", ""-----""], ""connections"": [""-----"", ""-----"", ""-----""]
			}
		}";

		static LevelList NewLevelList()
		{
			LevelList levelList = new LevelList();
			levelList.colors = new Colors();
			return levelList;
		}

		[Fact]
		public void Level_ReadFromLevelJsonAndSerializedAgain_IsTheSameLevel()
		{
			LevelList levelList = NewLevelList();
			levelList.Update(JSON.Deserialize(@"{ ""content"": { ""0004"": " + LEVEL + " } }"));

			ILevel level = levelList.levels[0];
			// The entry's n is 4 and levelNum reads 5, so levelNum is one more than n; in the
			// second test, n 0 gives 1.
			Assert.Equal(5, level.levelNum);
			Assert.Equal(25, level.maxMoves);
			Assert.Equal(12, level.typeWinningConditions[ItemTypeId.Dirt]);
			// hasBoss is true here, with bossName "slime" and a Boss type condition, while the
			// second test's default name "0" gives false.
			Assert.True(level.hasBoss);
			Assert.Equal(new List<ColorId> { ColorId.Color1, ColorId.Color3 }, level.colorWinningConditions[0].colors);
			Assert.Equal(CompanionTypeId.ColorCollect, level.companionType);
			Assert.Equal(new List<ColorId> { ColorId.Color3, ColorId.Color0 }, level.colorSpawningOrder);
			Assert.Contains(ItemTypeId.Bomb, level.preventItems);
			Assert.Equal(5, level.width);
			Assert.Equal(3, level.height);
			// GetFromLayer takes a column, then a row: column 2 of row 1 ("oo$oo") is the "$". Row
			// 3 lies outside the three rows, so that call gives null.
			Assert.Equal("$", level.GetFromLayer("items", "types", 2, 1));
			Assert.Equal(1, level.GetMatrix("items", "types").GetCountOf('$'));
			Assert.Null(level.GetFromLayer("items", "types", 2, 3));
			// 3500 lies between the thresholds 3000 and 6000, so it earns 2 stars.
			Assert.Equal(2, level.GetStarsForScore(3500));

			// The comparison is of text, so Serialize must write each key in the order LEVEL has
			// it and each value unchanged.
			Assert.Equal(JSON.Deserialize(LEVEL).ToString(), JSON.Serialize(level.Serialize()));
		}

		[Fact]
		public void Level_WithoutSettingsOrLayersInItsJson_TakesLevelDefaults()
		{
			LevelList levelList = NewLevelList();
			levelList.Update(JSON.Deserialize(@"{ ""content"": { ""0000"": { ""name"": ""empty"", ""n"": 0 } } }"));

			ILevel level = levelList.level;
			Assert.Equal(1, level.levelNum);
			// A missing maxMoves reads as 0 and superMergingEnabled as true, while the layers come
			// from LevelDefault: 7 wide and 11 high.
			Assert.Equal(0, level.maxMoves);
			Assert.True(level.superMergingEnabled);
			Assert.Equal("0", level.bossName);
			Assert.False(level.hasBoss);
			Assert.Equal(7, level.width);
			Assert.Equal(11, level.height);
			Assert.Equal("-", level.GetFromLayer("covers", "connections", 6, 10));

			// Column 3, row 4 of items is set on the level and the clone carries it, while
			// LevelDefault's own grid still holds "-", so the edit did not alter the defaults.
			level.SetToLayer("items", "types", 3, 4, "$");
			ILevel copy = level.Clone();
			Assert.Equal("$", copy.GetFromLayer("items", "types", 3, 4));
			Assert.Equal("-", LevelDefault.Layers["items"]["types"].Get(3, 4).ToString());
		}
	}
}
