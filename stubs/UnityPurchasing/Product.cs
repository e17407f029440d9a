// Stand-in for Unity IAP's Product, ProductDefinition, ProductMetadata, ProductCollection and PurchaseEventArgs (UnityEngine.Purchasing; Unity IAP is not available here).
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class ProductDefinition
	{
		public ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.type = type;
		}

		public string id { get; private set; }

		public ProductType type { get; private set; }
	}

	// What the store tells of a product (title, price); no store answers here, so it is blank.
	public class ProductMetadata
	{
		public ProductMetadata()
		{
			localizedTitle = string.Empty;
			localizedPriceString = string.Empty;
			isoCurrencyCode = string.Empty;
		}

		public string localizedTitle { get; private set; }

		public decimal localizedPrice { get; private set; }

		public string localizedPriceString { get; private set; }

		public string isoCurrencyCode { get; private set; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			metadata = new ProductMetadata();
		}

		public ProductDefinition definition { get; private set; }

		public ProductMetadata metadata { get; private set; }

		// Whether the store offers it for sale: no store here offers anything.
		public bool availableToPurchase { get; internal set; }

		// Set for a purchase that the store paid (see UnityPurchasing.StandInPayNextPurchase).
		public string transactionID { get; internal set; }

		public string receipt { get; internal set; }
	}

	public class ProductCollection
	{
		readonly List<Product> m_Products;

		internal ProductCollection(List<Product> products)
		{
			m_Products = products;
		}

		public Product[] all { get { return m_Products.ToArray(); } }

		public Product WithID(string id)
		{
			return m_Products.Find(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; private set; }
	}
}
