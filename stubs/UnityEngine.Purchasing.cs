// Stand-in for Unity's in-app purchasing and the stores behind it. It is billing, so it answers
// unpaid: only a test's own call marks a product owned, approves payment or takes the store away.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }

	public enum InitializationFailureReason { PurchasingUnavailable }

	public enum PurchaseProcessingResult { Complete }

	public enum PurchaseFailureReason { PaymentDeclined }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension { }

	public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }

	public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

	public class GooglePlay { public const string Name = "GooglePlay"; }

	public class AppleAppStore { public const string Name = "AppleAppStore"; }

	public class IDs : IEnumerable
	{
		internal readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

		public void Add(string id, string store) { byStore[store] = id; }

		IEnumerator IEnumerable.GetEnumerator() { return byStore.GetEnumerator(); }
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

		// The store-specific id is the running platform's store's, else the product's own id.
		public void AddProduct(string id, ProductType type, IDs storeIDs)
		{
			var store = Application.platform == RuntimePlatform.Android ? GooglePlay.Name
				: Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer ? AppleAppStore.Name : "";
			string storeSpecificId;
			if (!storeIDs.byStore.TryGetValue(store, out storeSpecificId))
			{
				storeSpecificId = id;
			}
			string price;
			// Prices come from Catalogue in this stub and are empty when the id is missing; Unity
			// IAP fills localized prices from the store when it initializes.
			StoreStandIn.Catalogue.TryGetValue(storeSpecificId, out price);
			products.Add(new Product
			{
				definition = new ProductDefinition { id = id, storeSpecificId = storeSpecificId, type = type },
				metadata = new ProductMetadata { localizedPriceString = price ?? "" }
			});
		}
	}

	public class ProductDefinition
	{
		public string id;
		public string storeSpecificId;
		public ProductType type;
	}

	public class ProductMetadata { public string localizedPriceString; }

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata;
		public bool availableToPurchase = true;

		public bool hasReceipt { get { return StoreStandIn.Owned.Contains(definition.id); } }

		public string receipt
		{
			// Holds only the store name and store-specific id, unlike Unity IAP's receipts, which
			// also carry a transaction id and payload.
			get { return hasReceipt ? "{\"Store\":\"StoreStandIn\",\"ProductId\":\"" + definition.storeSpecificId + "\"}" : null; }
		}
	}

	public class ProductCollection
	{
		public Product[] all { get; internal set; }

		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new StoreStandIn { listener = listener };
			store.products = new ProductCollection { all = builder.products.ToArray() };
			Engine.Later(() =>
			{
				if (StoreStandIn.Unavailable)
				{
					listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
				}
				else
				{
					listener.OnInitialized(store, store);
				}
			});
		}
	}

	// The store: its catalogue of prices by store-specific id, which the host may fill; what the
	// player owns, whether payment is approved and whether the store is there, which only a
	// test's own call may change.
	public class StoreStandIn : IStoreController, IExtensionProvider, IAppleExtensions
	{
		public static readonly Dictionary<string, string> Catalogue = new Dictionary<string, string>();
		public static readonly HashSet<string> Owned = new HashSet<string>();
		public static bool ApprovePayment;
		public static bool Unavailable;

		internal IStoreListener listener;

		public ProductCollection products { get; internal set; }

		public void InitiatePurchase(Product product)
		{
			Engine.Later(() =>
			{
				if (!ApprovePayment)
				{
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				Owned.Add(product.definition.id);
				listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
			});
		}

		public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

		public void RestoreTransactions(Action<bool> callback)
		{
			Engine.Later(() =>
			{
				foreach (var product in products.all)
				{
					if (product.definition.type == ProductType.NonConsumable && product.hasReceipt)
					{
						listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
					}
				}
				// Success is always reported here, whereas a real restore can report failure.
				callback(true);
			});
		}
	}
}
