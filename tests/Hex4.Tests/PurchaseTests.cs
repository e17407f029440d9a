using System.Text.RegularExpressions;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;
using Pitaya.Server;
using Pitaya.Services;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Hex4.Tests
{
	// The shop's purchase, started as AddCurrencyMediator starts one (IAPService.Instance.PurchaseProduct
	// after InitProducts), through the game's IAPService, PitayaService and HandlePurchaseFinished, against
	// the Unity IAP stand-in (no store: nothing is paid) and the game server's stand-in (it knows no receipt).
	[Collection(PlayerLoopCollection.Name)]
	public class PurchaseTests
	{
		const string DIAMONDS = "com.example.hex4.diamonds60";

		/// <summary>
		/// The same product ID is listed at 60 and, in the discount list, at 66.
		/// </summary>
		const string PRICING = @"{
			""gachaCoinCost"": 6000, ""gachaTicketCost"": 1, ""initialAmountCurrency"": 50,
			""refillLivesPrice"": 20, ""gachaCoinCostDiscount"": 3000,
			""packagesAndroid"": [
				{ ""amountGained"": 60, ""productIdentifier"": """ + DIAMONDS + @""", ""iconId"": ""diamonds_1"", ""priceUSDollars"": 0.99, ""priceJPYen"": 120 }
			],
			""packagesAndroidDiscountFirst"": [],
			""packagesAndroidDiscount"": [
				{ ""amountGained"": 66, ""productIdentifier"": """ + DIAMONDS + @""", ""iconId"": ""diamonds_1"", ""priceUSDollars"": 0.99, ""priceJPYen"": 120 }
			],
			""energyPackagesDiscount"": [], ""coinPackagesDiscount"": [], ""energyPackages"": [], ""coinPackages"": []
		}";

		class Shop
		{
			public IAPService iap;
			public PitayaService pitaya;
			public User user;
			public int purchasesFinished;
			public int purchasesFailed;
			public int validatedOk;
		}

		// The Services object with the game's server client and IAP service, set up as BindServices does,
		// and the purchase-finished signal carried out by HandlePurchaseFinished as the app binds it.
		static Shop OpenShop(string serverUrl)
		{
			// This class does not derive from PlayerLoopTest, so it resets the loop itself.
			PlayerLoop.Reset();
			var shop = new Shop();

			var pricing = new Pricing();
			pricing.Update(JSON.Deserialize(PRICING));
			shop.user = new User();

			var services = new GameObject("Services");
			shop.pitaya = services.AddComponent<PitayaService>();
			shop.pitaya.serverUrl = serverUrl;
			shop.iap = services.AddComponent<IAPService>();
			// The purchase is started through IAPService.Instance, as the mediator starts it, so
			// the added component must be that instance.
			Assert.Same(shop.iap, IAPService.Instance);

			var purchaseFinished = new PurchaseFinishedSignal();
			// Each finish is counted, then carried out by a command with fresh signals, as the
			// app's binding would carry it out.
			purchaseFinished.AddListener(productId =>
			{
				shop.purchasesFinished++;
				var command = new HandlePurchaseFinished
				{
					productId = productId,
					pricing = pricing,
					user = shop.user,
					pitaya = shop.pitaya,
					saveUser = new SaveUserSignal(),
					updateAppUI = new UpdateAppUISignal(),
					activity = new ActivityConfig(),
					refreshAddCurrencyListSignal = new RefreshAddCurrencyListSignal()
				};
				command.Execute();
			});
			shop.iap.pricing = pricing;
			shop.iap.pitayaService = shop.pitaya;
			shop.iap.purchaseFinishedSignal = purchaseFinished;

			shop.iap.OnPurchaseFaildCallback += () => shop.purchasesFailed++;
			shop.iap.OnValidateReceiptOKCallback += id => shop.validatedOk++;
			shop.iap.InitProducts();
			// One frame is run after InitProducts, before any purchase.
			PlayerLoop.RunFrame();
			return shop;
		}

		// what the user owns, as it is saved (less the count of saves)
		static string Owned(User user)
		{
			// saveVer and its trailing comma are removed because a save raises it while the owned
			// things stay the same; "saveVer":3,"coin":0 becomes "coin":0.
			return Regex.Replace(user.ExportLocal().ToString(), "\"saveVer\":\\d+,?", "");
		}

		[Fact]
		public void APurchaseFromTheShop_ComesBackUnpaid_AndTheUserOwnsWhatItOwnedBefore()
		{
			Shop shop = OpenShop("http://localhost:1/pitaya");
			string ownedBefore = Owned(shop.user);
			// AppsFlyer.trackedEvents outlives a test, so only the change in af_purchase events is
			// compared.
			int afPurchasesBefore = AppsFlyer.trackedEvents.FindAll(e => e.Key == "af_purchase").Count;

			// no store here: the products are known but none is offered for sale
			Assert.Empty(shop.iap.GetAllLocalProductData());

			shop.iap.PurchaseProduct(DIAMONDS);
			PlayerLoop.RunFrames(5);

			Assert.Contains(DIAMONDS, UnityPurchasing.purchasesStarted);
			Assert.Equal(1, shop.purchasesFailed);
			Assert.Equal(0, shop.validatedOk);
			Assert.Equal(0, shop.purchasesFinished);
			Assert.Equal(ownedBefore, Owned(shop.user));
			Assert.Equal(afPurchasesBefore, AppsFlyer.trackedEvents.FindAll(e => e.Key == "af_purchase").Count);
		}

		[Fact]
		public void APurchaseTheStoreStandInIsToldToPay_IsNotGranted_WhenTheServerRefusesItsReceipt()
		{
			GameServer server;
			string url = StartTests.StartServer(out server);
			try
			{
				Shop shop = OpenShop(url);
				string ownedBefore = Owned(shop.user);
				UnityPurchasing.StandInPayNextPurchase("GPA.0000-test", "{\"receipt\":\"test\"}");
				shop.iap.PurchaseProduct(DIAMONDS);
				PlayerLoop.RunFrames(5);

				Assert.Equal(0, shop.validatedOk);
				Assert.Equal(0, shop.purchasesFinished);
				Assert.Equal(ownedBefore, Owned(shop.user));
			}
			finally
			{
				// The server is stopped in finally, so a failed assert does not leave it running
				// for later tests.
				server.Stop();
			}
		}
	}
}
