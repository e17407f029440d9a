using System.Collections.Generic;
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
			StartTests.SaveUser(1, saved => saved.gachaData.AddGachaItemOfPool(1, 100001));
			Scene.Create();
			StartTests.StartAtHome();

			Program.Tap(MYPAGE + "Main/EditItem");
			PlayerLoop.RunFrames(30);
			Program.Tap(MYPAGE + "ItemUI/Scroll/Grid/Item(Clone)");
			PlayerLoop.RunFrames(30);
			Program.Tap(MYPAGE + "ItemUI/Save");
			PlayerLoop.RunFrames(60);

			Assert.Equal("avatar_item_100001", GameObject.Find(MYPAGE + "Bg/BG_1(Clone)/Items/0/Item(Clone)").GetComponent<UISprite>().spriteName);
			var loaded = Saved();
			Assert.Equal(new List<int> { 100001 }, loaded.myPageData.selectItems);

			Program.Tap(MYPAGE + "Main/Back");
			PlayerLoop.RunFrames(60);
			Assert.StartsWith("WorldMap|BottomAppHUD|AppHUD", CrossContext.firstContext.injectionBinder.GetInstance<IUIFlow>().screenStack);
			Assert.Null(GameObject.Find("MypageScreen/Mypage"));
		}
	}
}
