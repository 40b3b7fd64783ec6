// Stand-in for Unity IAP (UnityEngine.Purchasing, a billing service): inert. The store never finishes
// initialising, so the game's Purchaser reports that it is not initialised and sells nothing.
using System;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public class ProductDefinition { public string id { get; set; } public string storeSpecificId { get; set; } }
	public class ProductMetadata { public string localizedPriceString { get; set; } public string isoCurrencyCode { get; set; } }
	public class Product
	{
		public ProductDefinition definition { get; set; }
		public ProductMetadata metadata { get; set; }
		public bool availableToPurchase { get; set; }
	}
	public class ProductCollection
	{
		public Product[] all { get; set; } = new Product[0];
		public Product WithID(string id) { return Array.Find(all, p => p.definition.id == id); }
	}
	public class PurchaseEventArgs { public Product purchasedProduct { get; set; } }

	public interface IStoreController { ProductCollection products { get; } void InitiatePurchase(Product product); }
	public interface IStoreExtension { }
	public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
	public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public class StandardPurchasingModule { public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); } }
	public class ConfigurationBuilder
	{
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type) { return this; }
	}
	public static class UnityPurchasing { public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) { } }
}
