// Stand-in for the Soomla store's items: goods, currencies, packs and their prices.
namespace Soomla.Store
{
	public class VirtualItem
	{
		public string Name, Description, ItemId;
		public VirtualItem(string name, string description, string itemId) { Name = name; Description = description; ItemId = itemId; }
		public override string ToString() { return Name; }
	}

	public class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType;
		public PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId) { PurchaseType = purchaseType; }
	}

	public class VirtualGood : PurchasableVirtualItem
	{
		public VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	// Owned once bought: its balance is at most 1.
	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public int CurrencyAmount;
		public string CurrencyItemId;
		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { CurrencyAmount = currencyAmount; CurrencyItemId = currencyItemId; }
	}

	/// <summary>
	/// Empty in this stub, whereas Soomla's VirtualCategory carries a name and the item ids of its
	/// goods.
	/// </summary>
	public class VirtualCategory { }

	public abstract class PurchaseType { }

	// Priced in another item's balance, e.g. keys.
	public class PurchaseWithVirtualItem : PurchaseType
	{
		public string TargetItemId;
		public int Amount;
		public PurchaseWithVirtualItem(string targetItemId, int amount) { TargetItemId = targetItemId; Amount = amount; }
	}

	// Priced in real money, paid through the billing stand-in.
	public class PurchaseWithMarket : PurchaseType
	{
		/// <summary>
		/// The product id and price are fields of this type here; in Soomla they sit in the
		/// MarketItem that PurchaseWithMarket holds.
		/// </summary>
		public string ProductId;
		public double Price;
		public PurchaseWithMarket(string productId, double price) { ProductId = productId; Price = price; }
	}

	public class MarketItem
	{
		public string ProductId, MarketPriceAndCurrency, MarketDescription;
	}

	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}
}
