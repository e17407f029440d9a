/*
 * Two tests of purchases made with the game's currency. In one, energy is bought from the top
 * bar's energy shop. In the other, a diamond package is bought twice from the bottom HUD, and the
 * second buy is refused. Expected values come from the injected pricing, package and reward config
 * rather than fixed numbers. Each result is checked in the live user, in the HUD labels and in the
 * user read back from disk.
 */
using System.Collections.Generic;
using Alsanor.Hex4;
using Pitaya.Server;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;
using Program = Hex4.Host.Program;

namespace Hex4.Tests
{
	// The shops opened from the map's HUD as the host taps them, and what is bought there with the game's currency.
	[Collection(PlayerLoopCollection.Name)]
	public class ShopTests : PlayerLoopTest
	{
		const string HUD = "AppHUDScreen/AppHUD/TopBar/";
		const string PACKAGES = "DiamondPackagesShopScreen/DiamondPackagesShop/Packages/";

		/// <summary>
		/// Only the package test starts a server, and Dispose stops it if it was set.
		/// </summary>
		GameServer _server;

		public override void Dispose()
		{
			if (_server != null) _server.Stop();
			base.Dispose();
		}

		// the app started for a saved player with full energy and these diamonds
		static void StartWithDiamonds(int diamonds)
		{
			// No levels are won. The energy test expects exactly these diamonds afterwards, so 50
			// here must read back as 50.
			StartTests.SaveUser(0, user =>
			{
				user.energy = 5;
				user.HandleCurrency(diamonds);
			});
			StartTests.StartApp(60);
		}

		[Fact]
		public void EnergyBoughtInTheEnergyShop_TakesItsPriceInDiamondsAndAddsTheEnergy_ShownAndSaved()
		{
			StartWithDiamonds(50);
			var binder = CrossContext.firstContext.injectionBinder;
			var user = binder.GetInstance<IUser>();
			// The first energy package, whose price and energy gained drive every expected value
			// below.
			EnergyPackage package = binder.GetInstance<IPricing>().energyPackages[0];
			int energy = user.energy;

			Program.Tap(HUD + "Energy");
			PlayerLoop.RunFrames(30);
			Assert.Equal(package.price.ToString(), Text("AddEnergyScreen/AddEnergy/Grid/0/Buy/Price"));
			Program.Tap("AddEnergyScreen/AddEnergy/Grid/0/Buy");
			PlayerLoop.RunFrames(30);
			Program.Tap("CommonViewScreen/Common/Message/TwoButtons/Ok");
			PlayerLoop.RunFrames(60);

			// If the package cost 20, then 50 − 20 = 30 diamonds would be expected here and on the
			// HUD.
			Assert.Equal(50 - package.price, user.currency);
			Assert.Equal(energy + package.amountGained, user.energy);
			Assert.Equal((50 - package.price).ToString(), Text(HUD + "Diamonds/Amount"));
			Assert.Equal((energy + package.amountGained).ToString(), Text(HUD + "Energy/Normal/Amount"));
			// The energy shop closes once the purchase is confirmed.
			Assert.Null(GameObject.Find("AddEnergyScreen/AddEnergy"));

			var saved = Saved();
			Assert.Equal(50 - package.price, saved.currency);
			Assert.Equal(energy + package.amountGained, saved.energy);
		}

		[Fact]
		public void ADiamondPackageBoughtTakesItsPriceAndGivesItsRewards_ASecondBuyPastItsLimitIsRefused()
		{
			// the shop opens from level 10 while the server's activity runs
			string url = StartTests.StartServer(out _server);
			// With 450 diamonds and ten levels won, the package shop is open, since that shop also
			// needs the server's activity to be running.
			StartTests.SaveUser(10, player => player.HandleCurrency(450));
			StartTests.StartApp(60, url);
			var binder = CrossContext.firstContext.injectionBinder;
			var user = binder.GetInstance<IUser>();
			var package = binder.GetInstance<IDiamondPackagesShopConfig>().GetAllDiamondPackages()[0];
			// its first reward: coins
			int coins = user.coin + binder.GetInstance<IRewardDic>().GetItemByID(package.itemsRewardID[0]).num;

			Program.Tap("BottomAppHUDScreen/BottomAppHUD/DiamondPackages");
			PlayerLoop.RunFrames(60);
			Program.Tap(PACKAGES + "0/Buy");
			PlayerLoop.RunFrames(30);
			Assert.Equal(450 - package.priceDiamond, user.currency);
			Assert.Equal(coins, user.coin);
			// The limit label shows the buys left, so "0" means this package's only buy is used
			// up.
			Assert.Equal("0", Text(PACKAGES + "0/Limit"));

			// bought once, as many times as it may be: refused, nothing taken
			Program.Tap(PACKAGES + "0/Buy");
			PlayerLoop.RunFrames(30);
			// The refused buy takes nothing, so the diamonds stay at the amount left after the
			// first buy.
			Assert.Equal("This package is sold out.", Text("CommonViewScreen/Common/Message/Text"));
			Assert.Equal(450 - package.priceDiamond, user.currency);
			var saved = Saved();
			// The saved list of bought package ids holds this package's id once.
			Assert.Equal(new List<int> { package.bagID }, saved.diamondPackagesBuyIDs);
		}
	}
}
