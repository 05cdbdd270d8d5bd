// Plain stand-in for the Unity IAP SDK (UnityEngine.Purchasing), written from this game's callers.
// The store initialises at once with the products the builder names. A purchase answers unpaid
// (OnPurchaseFailed with PaymentDeclined, or ProductUnavailable for an id the builder did not name);
// only a test setting UnityPurchasing.DeliverNextPurchase makes the next purchase go through
// ProcessPurchase instead.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IExtensionProvider
	{
	}

	public static class UnityPurchasing
	{
		/// <summary>For tests only: the next purchase is delivered through ProcessPurchase.</summary>
		public static bool DeliverNextPurchase;

		internal static void Reset()
		{
			DeliverNextPurchase = false;
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store(listener, builder.products.ConvertAll(d => new Product(d)));
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider
		{
			readonly IStoreListener listener;

			public Store(IStoreListener listener, List<Product> products)
			{
				this.listener = listener;
				this.products = new ProductCollection(products);
			}

			public ProductCollection products { get; private set; }

			public void InitiatePurchase(string productId)
			{
				Product product = products.WithID(productId);
				bool known = product != null;
				if (!known)
					product = new Product(new ProductDefinition(productId, ProductType.NonConsumable));

				if (DeliverNextPurchase)
				{
					DeliverNextPurchase = false;
					listener.ProcessPurchase(new PurchaseEventArgs(product));
				}
				else
				{
					listener.OnPurchaseFailed(product, known ? PurchaseFailureReason.PaymentDeclined : PurchaseFailureReason.ProductUnavailable);
				}
			}
		}
	}
}
