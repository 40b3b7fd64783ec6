// Stand-in for the Soomla store (billing) and Grow Highway. Balances of coins and goods are real and
// persist with the game's prefs (ObscuredPrefs); StoreInfo answers from the game's IapAssets. A purchase
// with real money answers unpaid (the cancelled event) unless a test's own call sets MarketAnswersPaid.
using System;
using System.Collections.Generic;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Soomla.Store
{
	public static class CoreSettings { public static string SoomlaSecret { get; set; } }
	public static class StoreSettings
	{
		public static string AndroidPublicKey { get; set; }
		public static string PlayClientId { get; set; }
		public static string PlayClientSecret { get; set; }
		public static string PlayRefreshToken { get; set; }
		public static bool PlaySsvValidation { get; set; }
	}

	public class VirtualItemNotFoundException : Exception
	{
		public VirtualItemNotFoundException(string lookupBy, string lookupVal) : base(string.Format("Virtual item was not found when searching with {0}={1}", lookupBy, lookupVal)) { }
	}

	public abstract class PurchaseType { }
	public class MarketItem
	{
		public string ProductId;
		public double Price;
		public string MarketPriceAndCurrency;
		public MarketItem(string productId, double price)
		{
			ProductId = productId; Price = price;
			// The price text is always in dollars here, whatever the item. Soomla fills it from
			// the market's localized price.
			MarketPriceAndCurrency = "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
		}
	}
	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem;
		public PurchaseWithMarket(string productId, double price) { MarketItem = new MarketItem(productId, price); }
	}
	public class PurchaseWithVirtualItem : PurchaseType
	{
		public string TargetItemId;
		public int Amount;
		public PurchaseWithVirtualItem(string targetItemId, int amount) { TargetItemId = targetItemId; Amount = amount; }
	}

	public class VirtualItem
	{
		public string Name, Description;
		public string ItemId { get; private set; }
		public VirtualItem(string name, string description, string itemId) { Name = name; Description = description; ItemId = itemId; }
	}
	public class VirtualCurrency : VirtualItem { public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { } }
	public class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType;
		public PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId) { PurchaseType = purchaseType; }
	}
	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public int CurrencyAmount;
		public string CurrencyItemId;
		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { CurrencyAmount = currencyAmount; CurrencyItemId = currencyItemId; }
	}
	public class VirtualGood : PurchasableVirtualItem { public VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { } }
	public class SingleUseVG : VirtualGood { public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { } }
	public class LifetimeVG : VirtualGood { public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { } }
	public class VirtualCategory
	{
		public string Name;
		public List<string> GoodItemIds;
		public VirtualCategory(string name, List<string> goodItemIds) { Name = name; GoodItemIds = goodItemIds; }
	}

	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public class StoreEvents : UnityEngine.MonoBehaviour
	{
		public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged = delegate { };
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
		public static Action<int> OnUnexpectedStoreError = delegate { };
	}

	public static class StoreInfo
	{
		internal static IStoreAssets assets;
		internal static IEnumerable<VirtualItem> All()
		{
			if (assets == null) yield break;
			foreach (VirtualItem i in assets.GetCurrencies()) yield return i;
			foreach (VirtualItem i in assets.GetGoods()) yield return i;
			foreach (VirtualItem i in assets.GetCurrencyPacks()) yield return i;
		}
		public static VirtualItem GetItemByItemId(string itemId)
		{
			foreach (VirtualItem i in All()) if (i.ItemId == itemId) return i;
			throw new VirtualItemNotFoundException("itemId", itemId);
		}
		public static PurchasableVirtualItem GetPurchasableItemWithProductId(string productId)
		{
			foreach (VirtualItem i in All())
			{
				PurchasableVirtualItem p = i as PurchasableVirtualItem;
				if (p != null && p.PurchaseType is PurchaseWithMarket && ((PurchaseWithMarket)p.PurchaseType).MarketItem.ProductId == productId) return p;
			}
			throw new VirtualItemNotFoundException("productId", productId);
		}
	}

	public static class SoomlaStore
	{
		/// <summary>What the market answers to a real-money purchase: unpaid unless a test sets this.</summary>
		public static bool MarketAnswersPaid;
		public static void Initialize(IStoreAssets storeAssets) { StoreInfo.assets = storeAssets; }
		public static void StartIabServiceInBg() { }
		public static void StopIabServiceInBg() { }
	}

	public static class StoreInventory
	{
		const string prefix = "Soomla.Balance.";
		public static int GetItemBalance(string itemId) { StoreInfo.GetItemByItemId(itemId); return ObscuredPrefs.GetInt(prefix + itemId); }
		public static void GiveItem(string itemId, int amount) { Change(itemId, amount); }
		public static void TakeItem(string itemId, int amount) { Change(itemId, -amount); }
		static void Change(string itemId, int amount)
		{
			VirtualItem item = StoreInfo.GetItemByItemId(itemId);
			VirtualCurrencyPack pack = item as VirtualCurrencyPack;
			if (pack != null) { Change(pack.CurrencyItemId, pack.CurrencyAmount * amount); return; }
			int balance = Math.Max(0, ObscuredPrefs.GetInt(prefix + itemId) + amount);
			ObscuredPrefs.SetInt(prefix + itemId, balance);
			ObscuredPrefs.Save();
			// Changes to goods raise no event in this stub. Soomla raises a good-balance event for
			// them.
			if (item is VirtualCurrency) StoreEvents.OnCurrencyBalanceChanged((VirtualCurrency)item, balance, amount);
		}
		public static void BuyItem(string itemId)
		{
			PurchasableVirtualItem item = StoreInfo.GetItemByItemId(itemId) as PurchasableVirtualItem;
			if (item == null) throw new VirtualItemNotFoundException("itemId", itemId);
			PurchaseWithVirtualItem withItem = item.PurchaseType as PurchaseWithVirtualItem;
			if (withItem != null)
			{
				if (GetItemBalance(withItem.TargetItemId) < withItem.Amount) { StoreEvents.OnUnexpectedStoreError(1); return; }
				TakeItem(withItem.TargetItemId, withItem.Amount);
				GiveItem(itemId, 1);
				return;
			}
			if (!SoomlaStore.MarketAnswersPaid) { StoreEvents.OnMarketPurchaseCancelled(item); return; }
			GiveItem(itemId, 1);
			StoreEvents.OnMarketPurchase(item, "", new Dictionary<string, string>());
		}
	}
}

namespace Soomla { }

namespace Grow.Highway
{
	public static class HighwaySettings
	{
		public static string HighwayGameKey { get; set; }
		public static string HighwayEnvKey { get; set; }
	}
	public class HighwayEvents : UnityEngine.MonoBehaviour
	{
		public static Action OnGrowSyncInitialized = delegate { };
		public static Action<IList<string>> OnModelSyncFinished = delegate { };
		public static Action<IList<string>, IList<string>> OnStateSyncFinished = delegate { };
	}
	public class GrowHighway { public static void Initialize() { } }
}
