using System.Collections.Generic;
using System.Linq;
using Alsanor.Hex4;
using strange.extensions.context.impl;
using UnityEngine;
using Hex4.Host;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	// My page, Home under the intro when the loading scene ends (WorldMapMediator's !ShowHome), as the host starts the app,
	// for a player with an avatar item from the gacha: past the intro's Start, the item chosen and saved; Back leads to the map.
	[Collection(PlayerLoopCollection.Name)]
	public class MypageTests : PlayerLoopTest
	{
		const string MYPAGE = "MypageScreen/Mypage/";

		[Fact]
		public void AnItemChosenOnMyPage_IsKeptInTheSavedUser()
		{
			// One level won and one gacha item from pool 1, so the item grid holds a single
			// Item(Clone) for the tap below.
			StartTests.SaveUser(1, saved => saved.gachaData.AddGachaItemOfPool(1, 100001));
			Scene.Create();
			StartTests.StartAtHome();

			Program.Tap(MYPAGE + "Main/EditItem");
			PlayerLoop.RunFrames(30);
			Program.Tap(MYPAGE + "ItemUI/Scroll/Grid/Item(Clone)");
			PlayerLoop.RunFrames(30);
			Program.Tap(MYPAGE + "ItemUI/Save");
			PlayerLoop.RunFrames(60);

			// The chosen item shows in slot 0 of background 1, the background a player starts
			// with.
			Assert.Equal("avatar_item_100001", GameObject.Find(MYPAGE + "Bg/BG_1(Clone)/Items/0/Item(Clone)").GetComponent<UISprite>().spriteName);
			var loaded = Saved();
			Assert.Equal(new List<int> { 100001 }, loaded.myPageData.selectItems);

			Program.Tap(MYPAGE + "Main/Back");
			PlayerLoop.RunFrames(60);
			// Back pops my page, so the screen stack starts with the map and its two HUDs.
			Assert.StartsWith("WorldMap|BottomAppHUD|AppHUD", CrossContext.firstContext.injectionBinder.GetInstance<IUIFlow>().screenStack);
			Assert.Null(GameObject.Find("MypageScreen/Mypage"));
		}

		// a player who has won levels 1-4, with background 2 and two avatar items of the gacha chosen on my page, saved
		static void SaveChosenItems()
		{
			StartTests.SaveUser(4, saved =>
			{
				saved.max_lock_level = 5;
				saved.energy = 5;
				saved.gachaData.AddGachaItemOfPool(1, 100001);
				saved.gachaData.AddGachaItemOfPool(1, 300001);
				saved.myPageData.currentBGID = 2;
				saved.myPageData.selectItems.AddRange(new[] { 100001, 300001 });
			});
		}

		[Fact]
		public void TheChosenItems_ShowOnMyPageAtALaterStart()
		{
			SaveChosenItems();
			Scene.Create();
			StartTests.StartAtHome();

			Assert.Equal("avatar_item_100001", GameObject.Find(MYPAGE + "Bg/BG_2(Clone)/Items/0/Item(Clone)").GetComponent<UISprite>().spriteName);
			Assert.Equal("avatar_item_300001", GameObject.Find(MYPAGE + "Bg/BG_2(Clone)/Items/1/Item(Clone)").GetComponent<UISprite>().spriteName);
		}

		[Fact]
		public void AfterFiveLevelStarts_TheVisitorsStandOnMyPage_AndAVisitorsPresentIsGivenOnce()
		{
			// background 2 chosen, no items
			StartTests.SaveUser(4, saved =>
			{
				saved.max_lock_level = 5;
				// Five energy, the same count as the starts the loop makes.
				saved.energy = 5;
				saved.myPageData.currentBGID = 2;
			});
			StartTests.StartApp(60);
			// Five level starts, each left through the pause, are the count the test's name gives
			// for the visitors to come.
			for (int i = 0; i < 5; i++)
			{
				PlayTests.StartFromMap(5);
				PlayTests.QuitFromPause(200);
			}
			// my page again, as the map shows Home (no screen of the map leads there); the visitors drawn by chance: avatar
			// 2000 always comes to background 2, avatar 3000 half the time, and not with this seed
			UnityEngine.Random.InitState(3);
			CrossContext.firstContext.injectionBinder.GetInstance<ManagedViewEventSignal>().Dispatch("!ShowHome");
			PlayerLoop.RunFrames(60);

			// Which place avatar 2000 takes is drawn by chance, so the place is found by its name,
			// and its name builds the RecipeBox path.
			var place = GameObject.Find(MYPAGE + "Bg/BG_2(Clone)/Avatars").GetComponentsInChildren<Transform>().Single(t => t.name == "2000").parent;
			Assert.Equal("2000_idle_01", place.Find("2000/1").GetComponent<UISprite>().spriteName);
			Assert.NotNull(GameObject.Find(MYPAGE + "Avatars/2000"));

			// its present (reward 5, 500 coins) is given once: the box goes with the tap
			var user = CrossContext.firstContext.injectionBinder.GetInstance<IUser>();
			int coins = user.coin;
			Program.Tap(MYPAGE + "Bg/BG_2(Clone)/Avatars/" + place.name + "/RecipeBox");
			PlayerLoop.RunFrames(30);
			Assert.Equal("X500", Text("CommonViewScreen/Common/Item/Num"));
			Assert.Equal(coins + 500, user.coin);
			Assert.Null(GameObject.Find(MYPAGE + "Bg/BG_2(Clone)/Avatars/" + place.name + "/RecipeBox"));
			// A reward ID of 0 means 2000 has no present left to give.
			Assert.Equal(0, user.myPageData.GetRewardID(2000));
		}

	}
}
