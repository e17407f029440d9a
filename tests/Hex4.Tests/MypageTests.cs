using System.Collections.Generic;
using Alsanor.Hex4;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	// My page, opened by !ShowHome (WorldMapMediator's event when the loading scene ends; the host has no loading
	// scene, so the test sends it), for a player with an avatar item from the gacha: the item chosen and saved.
	[Collection(PlayerLoopCollection.Name)]
	public class MypageTests : PlayerLoopTest
	{
		const string MYPAGE = "MypageScreen/Mypage/";

		[Fact]
		public void AnItemChosenOnMyPage_IsKeptInTheSavedUser()
		{
			StartTests.SaveUser(1, saved => saved.gachaData.AddGachaItemOfPool(1, 100001));
			StartTests.StartApp(300);
			CrossContext.firstContext.injectionBinder.GetInstance<ManagedViewEventSignal>().Dispatch("!ShowHome");
			PlayerLoop.RunFrames(60);

			Program.Tap(MYPAGE + "Main/EditItem");
			PlayerLoop.RunFrames(30);
			Program.Tap(MYPAGE + "ItemUI/Scroll/Grid/Item(Clone)");
			PlayerLoop.RunFrames(30);
			Program.Tap(MYPAGE + "ItemUI/Save");
			PlayerLoop.RunFrames(60);

			Assert.Equal("avatar_item_100001", GameObject.Find(MYPAGE + "Bg/BG_1(Clone)/Items/0/Item(Clone)").GetComponent<UISprite>().spriteName);
			var loaded = new User();
			loaded.UpdateLocal(new GameObject("Load").AddComponent<UserDataService>().LoadFromDisk());
			Assert.Equal(new List<int> { 100001 }, loaded.myPageData.selectItems);
		}
	}
}
