// Stand-in for the Soomla store: start-up, item lookup, events and the inventory kept in PlayerPrefs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
	public static class SoomlaStore
	{
		public static bool Initialized;

		public static void Initialize(IStoreAssets assets)
		{
			StoreInfo.clear();
			StoreInfo.Goods.AddRange(assets.GetGoods());
			StoreInfo.items.AddRange(assets.GetCurrencies());
			StoreInfo.items.AddRange(assets.GetGoods());
			StoreInfo.items.AddRange(assets.GetCurrencyPacks());
			Initialized = true;
			StoreEvents.started();
		}

		public static void RefreshMarketItemsDetails() { Billing.refresh(false); }
		public static void RefreshInventory() { Billing.refresh(true); }

		// For a test's fresh start of the engine: no handlers, no items, billing unpaid.
		public static void Reset()
		{
			StoreEvents.clear();
			StoreInfo.clear();
			Initialized = false;
			Billing.paid = false;
		}
	}

	public static class StoreInfo
	{
		public static readonly List<VirtualGood> Goods = new List<VirtualGood>();
		internal static readonly List<VirtualItem> items = new List<VirtualItem>();

		/// <summary>
		/// An unknown id gives null here, whereas Soomla throws VirtualItemNotFoundException.
		/// </summary>
		public static VirtualItem GetItemByItemId(string id) { return items.Find(i => i.ItemId == id); }

		internal static void clear() { Goods.Clear(); items.Clear(); }
	}

	public static class StoreEvents
	{
#pragma warning disable CS0414 // events the stand-in never raises
		public static event Action OnSoomlaStoreInitialized, OnBillingSupported, OnBillingNotSupported;
		public static event Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
		public static event Action<bool> OnRestoreTransactionsFinished;
		public static event Action<string> OnMarketItemsRefreshFailed;
		public static event Action<List<MarketItem>> OnMarketItemsRefreshFinished;
		public static event Action<PurchasableVirtualItem, string> OnItemPurchased;
#pragma warning restore CS0414

		internal static void started() { OnSoomlaStoreInitialized?.Invoke(); OnBillingSupported?.Invoke(); }
		internal static void balance(VirtualCurrency c, int b, int amount) { OnCurrencyBalanceChanged?.Invoke(c, b, amount); }
		internal static void purchased(PurchasableVirtualItem item) { OnItemPurchased?.Invoke(item, ""); }
		internal static void refreshed(List<MarketItem> list, bool restored)
		{
			OnMarketItemsRefreshFinished?.Invoke(list);
			if (restored) OnRestoreTransactionsFinished?.Invoke(true);
		}
		internal static void clear()
		{
			OnSoomlaStoreInitialized = OnBillingSupported = OnBillingNotSupported = null;
			OnCurrencyBalanceChanged = null;
			OnRestoreTransactionsFinished = null;
			OnMarketItemsRefreshFailed = null;
			OnMarketItemsRefreshFinished = null;
			OnItemPurchased = null;
		}
	}

	public static class StoreInventory
	{
		static void set(string id, int b) { PlayerPrefs.SetInt("soomla.balance." + id, b); }

		/// <summary>
		/// An unknown id reads as balance 0 here, whereas Soomla throws
		/// VirtualItemNotFoundException.
		/// </summary>
		public static int GetItemBalance(string id) { return PlayerPrefs.GetInt("soomla.balance." + id); }

		public static void TakeItem(string id, int amount) { set(id, Math.Max(0, GetItemBalance(id) - amount)); }

		static PurchaseWithVirtualItem price(string id) { return (StoreInfo.GetItemByItemId(id) as PurchasableVirtualItem)?.PurchaseType as PurchaseWithVirtualItem; }

		public static bool CanAfford(string id)
		{
			var p = price(id);
			return p != null && GetItemBalance(p.TargetItemId) >= p.Amount;
		}

		/// <summary>
		/// A purchase the player cannot afford just returns here, whereas Soomla throws
		/// InsufficientFundsException.
		/// </summary>
		public static void BuyItem(string id)
		{
			var item = StoreInfo.GetItemByItemId(id) as PurchasableVirtualItem;
			if (item?.PurchaseType is PurchaseWithMarket) { Billing.buy(item); return; }
			// A lifetime good already owned is not bought again.
			if (!CanAfford(id) || item is LifetimeVG && GetItemBalance(id) > 0) return;
			var p = price(id);
			change(p.TargetItemId, -p.Amount);
			give(item);
		}

		// Adds to a balance, telling the handlers when it is a currency's.
		static void change(string id, int amount)
		{
			int b = GetItemBalance(id) + amount;
			set(id, b);
			if (StoreInfo.GetItemByItemId(id) is VirtualCurrency c) StoreEvents.balance(c, b, amount);
		}

		internal static void give(PurchasableVirtualItem item)
		{
			if (item is VirtualCurrencyPack k) change(k.CurrencyItemId, k.CurrencyAmount);
			else if (item is LifetimeVG) set(item.ItemId, 1);
			else change(item.ItemId, 1);
			StoreEvents.purchased(item);
		}
	}
}
