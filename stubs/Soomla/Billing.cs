// Stand-in for the app store's billing: market prices, restored purchases and real-money purchases.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Soomla.Store;

namespace Soomla
{
	public static class Billing
	{
		// Market purchases go unpaid unless a test sets this; no game code does.
		public static bool paid;

		internal static void refresh(bool restore)
		{
			var list = new List<MarketItem>();
			foreach (var i in StoreInfo.items)
				if ((i as PurchasableVirtualItem)?.PurchaseType is PurchaseWithMarket m)
					list.Add(new MarketItem { ProductId = m.ProductId, MarketPriceAndCurrency = "$" + m.Price.ToString("0.00", CultureInfo.InvariantCulture), MarketDescription = i.Description });
			StoreEvents.refreshed(list, restore);
		}

		internal static void buy(PurchasableVirtualItem item)
		{
			if (paid) StoreInventory.give(item);
			else Debug.Log("Billing: purchase of " + item.ItemId + " was not paid");
		}
	}
}
