/*
 * Connects the game to the Soomla store. Start subscribes handlers to StoreEvents before it calls
 * SoomlaStore.Initialize with StoreAssets, so the initialisation event is caught. Once the store
 * is initialised, the handler may strip owned goods, marks GM as ready and refreshes the
 * inventory. A currency change pulses the menu's pack key, and a market refresh pushes prices to
 * any store page that is present. GetAmountForItem reports an item's price in virtual currency.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;


public class Store : MonoBehaviour
{
	private void Start()
	{
		StoreEvents.OnSoomlaStoreInitialized += () => { onSoomlaStoreInitialized (); };
		StoreEvents.OnCurrencyBalanceChanged += (VirtualCurrency vc, int balance, int amount) => { onCurrencyBalanceChanged (vc, balance, amount); };
		StoreEvents.OnBillingSupported += () => { onBillingSupported (); };
		StoreEvents.OnBillingNotSupported += () => { GM.error("NO Billing"); };
		StoreEvents.OnRestoreTransactionsFinished += (bool OK) => { GM.print("Restored Transactions OK :" + OK); };
		StoreEvents.OnMarketItemsRefreshFailed += (string err) => { GM.error("Market Refresh failed: " + err); };
		StoreEvents.OnMarketItemsRefreshFinished += (List<MarketItem> itemList) => { onMarketItemsRefreshFinished (itemList); };
		StoreEvents.OnItemPurchased += (PurchasableVirtualItem item, string title) => { GM.print("Bought : " + item); };

		SoomlaStore.Initialize(new StoreAssets());
	}

	private void onSoomlaStoreInitialized()
	{
		GM.print ("Store initialised");
		
		// When GM's reset flag is set, each good's whole current balance is taken away. This
		// returns every owned pack to zero before the inventory refresh.
		if (GM.instance.reset) {
			foreach (var virtualItem in StoreInfo.Goods) {
				StoreInventory.TakeItem(virtualItem.ItemId, StoreInventory.GetItemBalance(virtualItem.ItemId));
			}
		}
		
		GM.instance.soomlaReady = true;
		
		SoomlaStore.RefreshInventory ();
	}

	private void onBillingSupported()
	{
		GM.print ("Billing IS supported");
		GM.instance.storeEnabled = true;
	}

	
	private void onCurrencyBalanceChanged(VirtualCurrency vc, int balance = 0, int amount = 0){
		GM.print ("Currency Changed : " + vc.Name + " bought/spent: " + amount + " new balance: " + balance);
		MenuLayout menuLayout = FindObjectOfType<MenuLayout>();
		if(menuLayout){
			menuLayout.pulsePackKey();
		}
	}


	private void onMarketItemsRefreshFinished(List<MarketItem> itemList)
	{
		GM.print ("Market items refreshed");
		StorePageHandler storePageHandler = FindObjectOfType<StorePageHandler>();
		
		foreach (MarketItem item in itemList)
		{
			GM.print ("Item is " + item.MarketDescription + " " + item.MarketPriceAndCurrency);
			if(storePageHandler){	
				storePageHandler.updateItemPrice(item);
			}
		}
	}
	
	/// <summary>
	/// Returns 0 for the id "free". For an item bought with virtual currency, it returns that
	/// price, which is 1 key for each pack. For an item priced any other way, such as a
	/// market-bought key pack, it returns -1.
	/// </summary>
	public static int GetAmountForItem(string itemID){
		//for non-purchasable (like puz 001)
		int amount = -1;
		if(itemID == "free")
			return 0;
		
		VirtualItem vItem = StoreInfo.GetItemByItemId(itemID);
		if( vItem is PurchasableVirtualItem){
			PurchasableVirtualItem pvItem = (PurchasableVirtualItem) vItem;
			PurchaseType purchaseType = pvItem.PurchaseType;
			if (purchaseType is PurchaseWithVirtualItem){
				PurchaseWithVirtualItem pwvItem = (PurchaseWithVirtualItem)purchaseType;
				amount = pwvItem.Amount;
			}
		}
		
		return amount;
	}
    
}
