// Plain stand-in for the Unity IAP SDK (UnityEngine.Purchasing), written from this game's callers.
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

	/// <summary>
	/// The store here knows no prices: the price is 0 in the currency code XXX (ISO's "no currency"),
	/// and the title is the product id.
	/// </summary>
	public class ProductMetadata
	{
		public ProductMetadata(string localizedTitle)
		{
			this.localizedTitle = localizedTitle;
		}

		public decimal localizedPrice { get; private set; } = 0m;
		public string isoCurrencyCode { get; private set; } = "XXX";
		public string localizedTitle { get; private set; }
	}

	public class Product
	{
		public Product(ProductDefinition definition)
		{
			this.definition = definition;
			metadata = new ProductMetadata(definition.id);
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public string receipt { get; private set; }
	}

	public class ProductCollection
	{
		readonly System.Collections.Generic.List<Product> products;

		public ProductCollection(System.Collections.Generic.List<Product> products)
		{
			this.products = products;
		}

		public Product WithID(string id)
		{
			return products.Find(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; private set; }
	}
}
