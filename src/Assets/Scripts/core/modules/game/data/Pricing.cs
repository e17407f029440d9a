/*
 * Holds game prices and purchasable package lists. They start from the constructor defaults and
 * are replaced as a whole by Update from a JSON node. Update first reads the single prices, then
 * rebuilds each list by clearing it and creating one package per JSON entry, so the list objects
 * stay the same and only their contents change. The products property flattens the regular and
 * first-purchase currency packages into payment product descriptions. GetPackage and
 * GetDiscountPackage look currency packages up by product identifier. Callers that keep a list
 * reference see the new contents after each Update.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class Pricing : IUpdateable, IPricing
	{
		// keys
		private const string KEY_INITIAL_CURRENCY_AMOUNT = "initialAmountCurrency";
		private const string KEY_REFILL_LIVES_PRICE = "refillLivesPrice";
		private const string KEY_ENERGY_PACKAGES = "energyPackages";
		private const string KEY_COIN_PACKAGES = "coinPackages";
		private const string KEY_ENERGY_PACKAGES_DIS = "energyPackagesDiscount";
		private const string KEY_COIN_PACKAGES_DIS = "coinPackagesDiscount";
		private const string KEY_GACHA_COIN_COST = "gachaCoinCost";
		private const string KEY_GACHA_TICKET_COST = "gachaTicketCost";
		private const string KEY_GACHA_TICKET_COST_DIS = "gachaCoinCostDiscount";
		/// <summary>
		/// The three currency package lists are read from the entries with these Android-suffixed
		/// names.
		/// </summary>
		private const string KEY_PACKAGES = "packagesAndroid";
		private const string KEY_PACKAGES_DIS = "packagesAndroidDiscount";
		private const string KEY_PACKAGES_DIS_First = "packagesAndroidDiscountFirst";

		/// <summary>
		/// These defaults apply only until the first Update. The lists are created empty so lookups
		/// and products work before any data arrives. gachaCoinCostDiscount starts at the int
		/// default of 0.
		/// </summary>
		public Pricing ()
		{
			gachaCoinCost = 6000;
			gachaTicketCost = 1;

			initialAmountCurrency = 50;
			refillLivesPrice = 20;

			discountPackages = new List<CurrencyPackage> ();
			packages = new List<CurrencyPackage> ();
			firstPackages = new List<CurrencyPackage> ();
			energyPackages = new List<EnergyPackage> ();
			coinPackages = new List<CoinPackage> ();
			discountEnergyPackages = new List<EnergyPackage> ();
			discountCoinPackages = new List<CoinPackage>();
		}


		public int initialAmountCurrency{
			get;
			private set;
		}

		public int refillLivesPrice{
			get;
			private set;
		}

		public IList<CurrencyPackage> packages{
			get;
			private set;
		}

		public IList<CurrencyPackage> firstPackages{
			get;
			private set;
		}

		public IList<CurrencyPackage> discountPackages{
			get;
			private set;
		}

		public IList<EnergyPackage> energyPackages{
			get;
			private set;
		}

		public IList<EnergyPackage> discountEnergyPackages{
			get;
			private set;
		}


		public IList<CoinPackage> coinPackages{
			get;
			private set;
		}

		public IList<CoinPackage> discountCoinPackages
		{
			get;
			private set;
		}

		public int gachaCoinCost{
			get;
			private set;
		}

		public int gachaTicketCost{
			get;
			private set;
		}

		public int gachaCoinCostDiscount{
			get;
			private set;
		}

		/// <summary>
		/// Builds a new list on every read: the regular packages come first, then the
		/// first-purchase ones. Discount packages are left out, and an id present in both included
		/// lists appears twice.
		/// </summary>
		public List<PaymentService.ProductInfo> products {
			get {
				List<PaymentService.ProductInfo> products = new List<PaymentService.ProductInfo>();
				for (int i = 0, length = packages.Count; i < length; i++) {
					CurrencyPackage package = packages [i];
					products.Add (new PaymentService.ProductInfo{
						id = package.productIdentifier,
						amount = package.amountGained,
						priceUSDollars = package.priceUSDollars,
						priceJPYen = package.priceJPYen,
					});
				}

				for (int i = 0, length = firstPackages.Count; i < length; i++) {
					CurrencyPackage package = firstPackages [i];
					products.Add (new PaymentService.ProductInfo{
						id = package.productIdentifier,
						amount = package.amountGained,
						priceUSDollars = package.priceUSDollars,
						priceJPYen = package.priceJPYen,
					});
				}

				return products;
			}
		}

		/// <summary>
		/// Linear scan with string equality that returns the first discount package whose
		/// identifier matches, or null when none does.
		/// </summary>
		public CurrencyPackage GetDiscountPackage (string productId)
		{
			CurrencyPackage package = null;
			for (int i = 0, length = discountPackages.Count; i < length; i++) {
				CurrencyPackage currencyPackage = discountPackages [i];
				if (currencyPackage.productIdentifier == productId) {
					package = currencyPackage;
					break;
				}
			}

			return package;
		}

		/// <summary>
		/// Searches the regular, then the discount, then the first-purchase packages and stops at
		/// the first match. If one identifier appears in several lists, the earliest list in that
		/// order wins; null means no list has it.
		/// </summary>
		public CurrencyPackage GetPackage (string productId)
		{

			CurrencyPackage package = null;
			for (int i = 0, length = packages.Count; i < length; i++) {
				CurrencyPackage currencyPackage = packages [i];
				if (currencyPackage.productIdentifier == productId) {
					package = currencyPackage;
					break;
				}
			}

			if (package != null) {
				return package;
			}

			for (int i = 0, length = discountPackages.Count; i < length; i++) {
				CurrencyPackage currencyPackage = discountPackages [i];
				if (currencyPackage.productIdentifier == productId) {
					package = currencyPackage;
					break;
				}
			}

			if (package != null) {
				return package;
			}

			for (int i = 0, length = firstPackages.Count; i < length; i++) {
				CurrencyPackage currencyPackage = firstPackages [i];
				if (currencyPackage.productIdentifier == productId) {
					package = currencyPackage;
					break;
				}
			}

			return package;
		}

		/// <summary>
		/// Unlike BoostsConfig, no fallback is passed to GetInt, so whatever GetInt yields for an
		/// absent key replaces the current value.
		/// </summary>
		public void Update (JSONNode data)
		{
			gachaCoinCost = data.GetInt (KEY_GACHA_COIN_COST);
			gachaTicketCost = data.GetInt (KEY_GACHA_TICKET_COST);
			initialAmountCurrency = data.GetInt (KEY_INITIAL_CURRENCY_AMOUNT);
			refillLivesPrice = data.GetInt (KEY_REFILL_LIVES_PRICE);
			// The constant named for ticket discount holds the "gachaCoinCostDiscount" key, and
			// its value fills gachaCoinCostDiscount.
			gachaCoinCostDiscount = data.GetInt (KEY_GACHA_TICKET_COST_DIS);
			// Each list is rebuilt on its own from its own key, so the order of these calls does
			// not affect the result.
			UpdateHardCurrencyPackages (data.GetCollection (KEY_PACKAGES));
			UpdateFirstCurrencyPackages (data.GetCollection (KEY_PACKAGES_DIS_First));
			UpdateDiscountCurrencyPackages (data.GetCollection (KEY_PACKAGES_DIS));
			UpdateDiscountEnergyPackages (data.GetCollection (KEY_ENERGY_PACKAGES_DIS));
			UpdateDiscountCoinPackages (data.GetCollection (KEY_COIN_PACKAGES_DIS));
			UpdateEnergyPackages (data.GetCollection (KEY_ENERGY_PACKAGES));
			UpdateCoinPackages (data.GetCollection (KEY_COIN_PACKAGES));
		}

		private void UpdateHardCurrencyPackages (IList<JSONNode> collection)
		{
			// Clearing before filling leaves the list holding only the latest Update's entries, in
			// JSON order.
			packages.Clear ();
			for (int i = 0, length = collection.Count; i < length; i++) {
				JSONNode data = collection [i];
				var currencyPackage = new CurrencyPackage ();
				currencyPackage.Update (data);
				packages.Add (currencyPackage);
			}
		}

		private void UpdateFirstCurrencyPackages (IList<JSONNode> collection)
		{
			firstPackages.Clear ();
			for (int i = 0, length = collection.Count; i < length; i++) {
				JSONNode data = collection [i];
				var currencyPackage = new CurrencyPackage ();
				currencyPackage.Update (data);
				firstPackages.Add (currencyPackage);
			}
		}

		private void UpdateDiscountEnergyPackages (IList<JSONNode> collection)
		{
			discountEnergyPackages.Clear ();
			for (int i = 0, length = collection.Count; i < length; i++) {
				JSONNode data = collection [i];
				var energyPackage = new EnergyPackage ();
				// Energy and coin packages get their index in the JSON array along with the node;
				// currency packages get only the node.
				energyPackage.Update (i, data);
				discountEnergyPackages.Add (energyPackage);
			}
		}

		private void UpdateDiscountCoinPackages(IList<JSONNode> collection)
		{
			discountCoinPackages.Clear ();
			for (int i = 0, length = collection.Count; i < length; i++) {
				JSONNode data = collection [i];
				var coinPackage = new CoinPackage ();
				coinPackage.Update (i ,data);
				discountCoinPackages.Add (coinPackage);
			}
		}

		private void UpdateDiscountCurrencyPackages (IList<JSONNode> collection)
		{
			discountPackages.Clear ();

			for (int i = 0, length = collection.Count; i < length; i++) {
				JSONNode data = collection [i];
				var currencyPackage = new CurrencyPackage ();
				currencyPackage.Update (data);
				discountPackages.Add (currencyPackage);
			}
		}

		private void UpdateEnergyPackages (IList<JSONNode> collection)
		{
			energyPackages.Clear ();

			for (int i = 0, length = collection.Count; i < length; i++) {
				JSONNode data = collection [i];
				var energyPackage = new EnergyPackage ();
				energyPackage.Update (i, data);
				energyPackages.Add (energyPackage);
			}
		}
			
		private void UpdateCoinPackages (IList<JSONNode> collection)
		{
			coinPackages.Clear ();

			// A missing coin package collection leaves coinPackages empty instead of reading Count
			// from null.
			if (collection == null) {
				return;
			}

			for (int i = 0, length = collection.Count; i < length; i++) {
				JSONNode data = collection [i];
				var coinPackage = new CoinPackage ();
				coinPackage.Update (i ,data);
				coinPackages.Add (coinPackage);
			}
		}
	}
}
