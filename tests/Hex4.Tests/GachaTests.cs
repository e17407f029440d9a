using System.Collections.Generic;
using Alsanor.Hex4;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	// The gacha opened from the bottom HUD and drawn for coins as a player taps it: the coin draw, then the machine.
	[Collection(PlayerLoopCollection.Name)]
	public class GachaTests : PlayerLoopTest
	{
		[Fact]
		public void ACoinDrawTakesItsPriceAndGivesTheUserAnItemOfTheGachasPool()
		{
			// a player past the gacha's unlock level, with coins
			StartTests.SaveUser(5, saved => saved.HandleCoin(0, 7000, 0));
			StartTests.StartApp(300);

			Program.Tap("BottomAppHUDScreen/BottomAppHUD/Gacha");
			PlayerLoop.RunFrames(60);
			Program.Tap("GachaScreen/Gacha/Start/CoinGacha");
			PlayerLoop.RunFrames(30);
			Program.Tap("GachaScreen/Gacha/Machine");
			PlayerLoop.RunFrames(150);

			var binder = CrossContext.firstContext.injectionBinder;
			IUser user = binder.GetInstance<IUser>();
			int price = binder.GetInstance<IPricing>().gachaCoinCost;
			List<int> pool = binder.GetInstance<IGachaItemDic>().GetGachaItemIDsByPoolID(binder.GetInstance<ISettings>().gacha_pool_index_1);
			List<int> items = user.gachaData.GetAllItems();
			// Only the draw's price is taken: a price of 1000 would leave 6000.
			Assert.Equal(7000 - price, user.coin);
			Assert.Single(items);
			// The drawn item comes from the settings' first gacha pool.
			Assert.Contains(items[0], pool);
			int avatarID = binder.GetInstance<IAvatarItemDic>().GetAvatarItemByID(items[0]).GetAvatarID();
			// The item is bound to its avatar as that avatar's only item.
			Assert.Equal(new List<int> { items[0] }, user.avatarData.GetItemIDOfAvatar(avatarID));

			// and saved so
			var loaded = Saved();
			Assert.Equal(7000 - price, loaded.coin);
			// The same items, in the same order.
			Assert.Equal(items, loaded.gachaData.GetAllItems());
		}
	}
}
