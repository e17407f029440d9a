/*
 * Two tests check that a User survives being saved and loaded back. The first sets many parts of a
 * User and writes its local export through a UserDataService. It then loads that data into a fresh
 * User and compares both the network export and single fields. The second hands UpdateLocal a
 * hand-written save in which some fields have the wrong type. It checks that the readable fields
 * are taken and the others keep a new User's values.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;
using UnityEngine;
using Xunit;

namespace Hex4.Tests
{
	// The user's save path as the game takes it: user.ExportLocal() -> UserDataService.WriteToDisk on saving
	// (NetScoutMediator, InitUser), UserDataService.LoadFromDisk() -> user.UpdateLocal(data) on starting (InitUser).
	[Collection(PlayerLoopCollection.Name)]
	public class UserTests
	{
		[Fact]
		public void User_SavedToDiskAndLoadedBack_KeepsWhatItHad()
		{
			// The puzzle key in PlayerPrefs is cleared first so that puzzle state left by another
			// test cannot reach either User.
			PlayerPrefs.DeleteKey(User.PUZZLE_PLAYER_PREFS);
			User user = new User();
			user.userName = "Mika";
			user.head = 3;
			user.SetFlag(UserFlag.Invited);
			user.HandleCurrency(60, true);
			user.HandleCoin(20, 1000, 200);
			user.energy = 4;
			user.nextEnergyAt = 1234;
			user.lastMatchAt = 99;
			user.hasMusic = false;
			user.SetScore(0, 2500);
			user.SetStars(0, 3);
			user.SetScore(1, 800);
			user.SetStars(1, 1);
			user.SetScore(LevelType.EVENT_BASE_LEVEL, 4000);
			user.SetStars(LevelType.EVENT_BASE_LEVEL, 2);
			user.SetStars(LevelType.TREASURE_BASE_LEVEL + 3, 2);
			user.boosts[BoostType.TileClear].amount = 5;
			user.avatarData.AddAvatarByID(new List<int> { 1000, 2001 });
			user.avatarData.currentFightAvatarID = 2001;
			user.gachaData.AddGachaItemOfPool(1, 2101);
			user.missionData.SetMissionData(12, 3);
			user.AddLocalMail("survey_award", 5);
			user.AddPuzzlePic(123);
			user.SetTreasureBoxReward(7, 70, 2);
			user.AddEventDropTimes(21, 4);
			user.tutorials.Add("close_gacha");

			// The same service instance writes the export and then loads it back, so the round
			// trip goes through its disk storage.
			UserDataService userDataService = new GameObject("Services").AddComponent<UserDataService>();
			userDataService.WriteToDisk(user.ExportLocal());

			User loaded = new User();
			loaded.UpdateLocal(userDataService.LoadFromDisk());

			// Comparing the network exports as text covers everything they hold at once. The
			// asserts below pick out single fields, such as nextEnergyAt, which comes back as
			// nextEnergyAtUnchange.
			Assert.Equal(user.ExportToNetwork().ToString(), loaded.ExportToNetwork().ToString());
			Assert.Equal("Mika", loaded.userName);
			Assert.True(loaded.IsSetFlag(UserFlag.Invited));
			Assert.False(loaded.IsSetFlag(UserFlag.ShowRename));
			Assert.Equal(40, loaded.currency);
			Assert.Equal(40, loaded.currencyBuy);
			Assert.Equal(1200, loaded.coin);
			Assert.Equal(1200, loaded.showCoin);
			Assert.Equal(4, loaded.energy);
			Assert.Equal(1234, loaded.nextEnergyAtUnchange);
			Assert.Equal(99, loaded.lastMatchAt);
			Assert.False(loaded.hasMusic);
			Assert.Equal(2, loaded.maxLevelIndex);
			Assert.Equal(3, loaded.GetStars(0));
			Assert.Equal(2500, loaded.GetScore(0));
			Assert.Equal(2, loaded.GetStars(LevelType.EVENT_BASE_LEVEL));
			Assert.Equal(4000, loaded.GetScore(LevelType.EVENT_BASE_LEVEL));
			Assert.Equal(2, loaded.GetStars(LevelType.TREASURE_BASE_LEVEL + 3));
			Assert.Equal(5, loaded.boosts[BoostType.TileClear].amount);
			Assert.Equal(2001, loaded.avatarData.currentFightAvatarID);
			Assert.True(loaded.avatarData.IsGotWithAvatarType(2000));
			Assert.Equal(new List<int> { 2101 }, loaded.gachaData.GetAllItems());
			Assert.Equal(3, loaded.missionData.GetMissionData(12));
			Assert.Equal(user.localMail, loaded.localMail);
			Assert.True(loaded.IsGetPuzzlePic(1, 2, 3));
			Assert.True(loaded.HasPuzzleNew(123));
			Assert.Equal(2, loaded.GetTreasureBoxRewards(7)[70]);
			Assert.Equal(4, loaded.event_drop_bomb_skill_times[21][0]);
			Assert.Contains("close_gacha", loaded.tutorials);
			Assert.Equal(user.saveVer, loaded.saveVer);
		}

		[Fact]
		public void User_LoadingASaveWithAnUnreadableField_KeepsThatFieldsValueAndReadsTheRest()
		{
			PlayerPrefs.DeleteKey(User.PUZZLE_PLAYER_PREFS);
			// coinFree and CURRENT_SCHEME hold strings where values of another kind are read,
			// boosts is a bare array, and hasMusic is absent.
			JSONNode saved = JSON.Deserialize(@"{
				""levelScores"": [100, 200], ""levelStars"": [3, 1],
				""coinFree"": ""lots"", ""energy"": 4,
				""CURRENT_SCHEME"": ""not a pool"", ""boosts"": [1, 2]
			}");

			User user = new User();
			user.UpdateLocal(saved);

			// Two entries in levelScores give maxLevelIndex 2, just as the two scored levels do in
			// the first test.
			Assert.Equal(2, user.maxLevelIndex);
			Assert.Equal(3, user.GetStars(0));
			Assert.Equal(200, user.GetScore(1));
			// The unreadable coinFree leaves coin, pool and boost at a new User's values, while
			// energy beside it is still read.
			Assert.Equal(0, user.coin);
			Assert.Equal(4, user.energy);
			Assert.Equal(1, user.gachaData.currentGachaPoolID);
			Assert.Equal(0, user.boosts[BoostType.TileClear].amount);
			Assert.True(user.hasMusic);
		}
	}
}
