// Stand-in for Unity IAP (UnityEngine.Purchasing, not available here): a store that answers unpaid.
// A purchase fails through OnPurchaseFailed on the next frame, unless a test sets
// StandInStore.PayNext, which makes the next purchase pay (ProcessPurchase with a receipt).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine.Purchasing {
	public enum ProductType { Consumable }

	public enum PurchaseProcessingResult { Complete, Pending }

	public enum PurchaseFailureReason { PaymentDeclined, UserCancelled }

	public enum InitializationFailureReason {}

	public interface IExtensionProvider {}

	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public class ProductDefinition {
		public string id { get; internal set; }
	}

	public class Product {
		public ProductDefinition definition { get; internal set; }
		/// <summary>
		/// Always true in this stub; in Unity IAP it depends on the product details the store
		/// returns.
		/// </summary>
		public bool availableToPurchase => true;
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }
	}

	public class ProductCollection {
		internal readonly List<Product> all = new List<Product>();

		public Product WithID(string id) {
			return all.FirstOrDefault(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs {
		public Product purchasedProduct { get; internal set; }
	}

	// A product's ids in the stores; the stand-in store sells by the product's own id.
	public class IDs : IEnumerable {
		public void Add(string id, params string[] stores) {}
		IEnumerator IEnumerable.GetEnumerator() { yield break; }
	}

	public class StandardPurchasingModule {
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ConfigurationBuilder {
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs) {
			products.Add(new ProductDefinition { id = id });
			return this;
		}
	}

	public static class UnityPurchasing {
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			var store = new StandInStore(listener);
			foreach (var d in builder.products)
				store.products.all.Add(new Product { definition = d });
			// OnInitialized is called at once, inside Initialize, whereas Unity IAP initializes
			// asynchronously and may report a failure instead.
			listener.OnInitialized(store, store);
		}
	}

	public class StandInStore : IStoreController, IExtensionProvider {
		public static bool PayNext;

		readonly IStoreListener listener;

		public ProductCollection products { get; } = new ProductCollection();

		internal StandInStore(IStoreListener listener) {
			this.listener = listener;
		}

		public void InitiatePurchase(Product product) {
			var paid = PayNext;
			PayNext = false;
			Later.Soon(() => {
				if (!paid) {
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				product.transactionID = Guid.NewGuid().ToString("N");
				var payload = JsonSerializer.Serialize(new Dictionary<string, string> {
					{ "ProductId", product.definition.id }, { "TransactionID", product.transactionID }, { "Signature", "" } });
				product.receipt = JsonSerializer.Serialize(new Dictionary<string, string> {
					{ "TransactionID", product.transactionID }, { "Payload", payload } });
				// The returned result is ignored here; in Unity IAP, Pending keeps the purchase
				// open until ConfirmPendingPurchase, which does nothing in this stub.
				listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
			});
		}

		public void ConfirmPendingPurchase(Product product) {}
	}
}
