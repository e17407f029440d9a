// Stand-in for Unity IAP's UnityPurchasing, StandardPurchasingModule and ConfigurationBuilder (UnityEngine.Purchasing; Unity IAP and the phone stores are not available here).
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class StandardPurchasingModule
	{
		static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance()
		{
			return s_Instance;
		}

		// The store an Android build buys from.
		public AndroidStore androidStore { get { return AndroidStore.GooglePlay; } }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			if (m_Products.Find(p => p.id == id) == null)
				m_Products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	// There is no phone store here. Initialize answers at once: the store knows the products the
	// builder names but offers none for sale (no price, not available). A purchase is never paid: it
	// fails (PurchasingUnavailable, or ProductUnavailable for an id the builder did not name), unless a
	// test has called StandInPayNextPurchase first; then the next purchase comes back paid, with that
	// transaction id and receipt, through ProcessPurchase. Nothing else can make a purchase succeed.
	public static class UnityPurchasing
	{
		static string s_PaidTransactionId;
		static string s_PaidReceipt;

		// The purchases asked for and the purchases confirmed, a product id each.
		public static readonly List<string> purchasesStarted = new List<string>();
		public static readonly List<string> purchasesConfirmed = new List<string>();

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var products = new List<Product>();
			foreach (var definition in builder.m_Products)
				products.Add(new Product(definition));
			Debug.Log("UnityPurchasing.Initialize (Unity IAP stand-in): " + products.Count + " products, none for sale here");
			listener.OnInitialized(new StandInStoreController(listener, products), new StandInExtensionProvider());
		}

		// For tests only: the next purchase started comes back paid by the store, with this transaction
		// id and receipt (the game must still have it validated).
		public static void StandInPayNextPurchase(string transactionId, string receipt)
		{
			s_PaidTransactionId = transactionId;
			s_PaidReceipt = receipt;
		}

		sealed class StandInExtensionProvider : IExtensionProvider
		{
		}

		sealed class StandInStoreController : IStoreController
		{
			readonly IStoreListener m_Listener;
			readonly ProductCollection m_Products;

			public StandInStoreController(IStoreListener listener, List<Product> products)
			{
				m_Listener = listener;
				m_Products = new ProductCollection(products);
			}

			public ProductCollection products { get { return m_Products; } }

			public void InitiatePurchase(string productId)
			{
				purchasesStarted.Add(productId);
				var product = m_Products.WithID(productId);
				if (product == null)
				{
					Debug.Log("UnityPurchasing: unknown product " + productId);
					m_Listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable)), PurchaseFailureReason.ProductUnavailable);
					return;
				}
				if (s_PaidTransactionId == null)
				{
					product.transactionID = null;
					product.receipt = null;
					Debug.Log("UnityPurchasing: no store here, purchase of " + productId + " not paid");
					m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
					return;
				}
				product.transactionID = s_PaidTransactionId;
				product.receipt = s_PaidReceipt;
				s_PaidTransactionId = null;
				s_PaidReceipt = null;
				Debug.Log("UnityPurchasing: purchase of " + productId + " paid by the test (transaction " + product.transactionID + ")");
				m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
			}

			public void ConfirmPendingPurchase(Product product)
			{
				if (product != null)
					purchasesConfirmed.Add(product.definition.id);
			}
		}
	}
}
