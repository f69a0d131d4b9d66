using UnityEngine;
using UnityEngine.UI;
using Soomla;
using Soomla.Store;

// goes on the Store Page panel to handle a few extra features
public class StorePageHandler : MonoBehaviour {

	public Text smallKeyPrice;									// label to add real currency to prices
	public Text mediumKeyPrice;									// label to add real currency to prices
	public Text largeKeyPrice;									// label to add real currency to prices

	// update labels
	public void Start() {
		// update from store
		if (SoomlaStore.Initialized) {
			// Only request market details once Soomla is initialised; the prices arrive later
			// through updateItemPrice.
			SoomlaStore.RefreshMarketItemsDetails();
		}
	}

	// update labels
	public void updateItemPrice(MarketItem item) {
		GM.print("Price updated " + item.MarketPriceAndCurrency);
		// Each label is matched by exact product id; an item with any other id leaves the labels
		// as they are.
		if (item.ProductId == "com.obvavex.crisscrossed.keysmall") {
			smallKeyPrice.text = item.MarketPriceAndCurrency;
		}
		if (item.ProductId == "com.obvavex.crisscrossed.keymed") {
			mediumKeyPrice.text = item.MarketPriceAndCurrency;
		}
		if (item.ProductId == "com.obvavex.crisscrossed.keylarge") {
			largeKeyPrice.text = item.MarketPriceAndCurrency;
		}
		
	}

	// setting up to buy stuff on button presses
	public void buyTier1() {
		StoreInventory.BuyItem("com.obvavex.crisscrossed.keysmall");
	}
	public void buyTier2() {
		StoreInventory.BuyItem("com.obvavex.crisscrossed.keymed");
	}
	public void buyTier3() {
		StoreInventory.BuyItem("com.obvavex.crisscrossed.keylarge");
	}

	public void rateUs() {
		// Marked as rated before opening the market page, so rating prompts stop even if the page
		// is closed unrated.
		PlayerPrefs.SetInt ("Rated", 1);
		string url = "market://details?id=com.obvavex.crisscrossed";
		Application.OpenURL (url);
		GM.print ("RateUs button pressed");
	}

}
