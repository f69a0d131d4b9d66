/*
 * Defines the catalogue that Soomla loads: one currency, fifteen puzzle packs that each cost one
 * unit of it, and three currency packs bought through the market that grant it. The goods and the
 * currency packs refer to the currency by the item id string "Pack Keys". That string must
 * therefore stay equal to the item id given to KEYS, or the purchases and grants point at no
 * currency.
 */
using UnityEngine;
using Soomla.Store;

public class StoreAssets : IStoreAssets {
	
    /// <summary>
    /// Matches the item id of KEYS. The goods and currency packs repeat the literal instead of
    /// using this constant, so a rename has to touch every one of them.
    /// </summary>
    public const string KEY_CURRENCY_ID = "Pack Keys";
     
    /// <summary>
    /// Each of these ids serves as both the currency pack's item id and its market product id.
    /// </summary>
    public const string PURCHASE_KEYS_SMALL_ID = "com.obvavex.crisscrossed.keysmall";
	public const string PURCHASE_KEYS_MEDIUM_ID = "com.obvavex.crisscrossed.keymed";
	public const string PURCHASE_KEYS_LARGE_ID = "com.obvavex.crisscrossed.keylarge";
	
	/// <summary>
	/// A LifetimeVG stays owned once bought. Each pack's item id, such as "pack001", is what
	/// Store.GetAmountForItem looks up; for every pack it returns 1 key.
	/// </summary>
	public static VirtualGood PACK_001 = new LifetimeVG("Pack001", "Pack of puzzles", "pack001", new PurchaseWithVirtualItem("Pack Keys", 1));
	public static VirtualGood PACK_002 = new LifetimeVG("Pack002", "Pack of puzzles", "pack002", new PurchaseWithVirtualItem("Pack Keys", 1));
	public static VirtualGood PACK_003 = new LifetimeVG("Pack003", "Pack of puzzles", "pack003", new PurchaseWithVirtualItem("Pack Keys", 1));
	public static VirtualGood PACK_004 = new LifetimeVG("Pack004", "Pack of puzzles", "pack004", new PurchaseWithVirtualItem("Pack Keys", 1));
	public static VirtualGood PACK_005 = new LifetimeVG("Pack005", "Pack of puzzles", "pack005", new PurchaseWithVirtualItem("Pack Keys", 1));
	public static VirtualGood PACK_006 = new LifetimeVG("Pack006", "Pack of puzzles", "pack006", new PurchaseWithVirtualItem("Pack Keys", 1));
	public static VirtualGood PACK_007 = new LifetimeVG("Pack007", "Pack of puzzles", "pack007", new PurchaseWithVirtualItem("Pack Keys", 1));
	public static VirtualGood PACK_008 = new LifetimeVG("Pack008", "Pack of puzzles", "pack008", new PurchaseWithVirtualItem("Pack Keys", 1));
	public static VirtualGood PACK_009 = new LifetimeVG("Pack009", "Pack of puzzles", "pack009", new PurchaseWithVirtualItem("Pack Keys", 1));
	public static VirtualGood PACK_010 = new LifetimeVG("Pack010", "Pack of puzzles", "pack010", new PurchaseWithVirtualItem("Pack Keys", 1));
	public static VirtualGood PACK_011 = new LifetimeVG("Pack011", "Pack of puzzles", "pack011", new PurchaseWithVirtualItem("Pack Keys", 1));
	public static VirtualGood PACK_012 = new LifetimeVG("Pack012", "Pack of puzzles", "pack012", new PurchaseWithVirtualItem("Pack Keys", 1));
	public static VirtualGood PACK_013 = new LifetimeVG("Pack013", "Pack of puzzles", "pack013", new PurchaseWithVirtualItem("Pack Keys", 1));
	public static VirtualGood PACK_014 = new LifetimeVG("Pack014", "Pack of puzzles", "pack014", new PurchaseWithVirtualItem("Pack Keys", 1));
	public static VirtualGood PACK_015 = new LifetimeVG("Pack015", "Pack of puzzles", "pack015", new PurchaseWithVirtualItem("Pack Keys", 1));
	
	public static VirtualCurrency KEYS = new VirtualCurrency("Keys", "Pack unlock key", "Pack Keys");
		
	/// <summary>
	/// A market purchase adds 5 units of the "Pack Keys" currency to the balance. The medium and
	/// large packs add 10 and 15.
	/// </summary>
	public static VirtualCurrencyPack KEY_PACK_SMALL = new VirtualCurrencyPack("5 Keys", "Small set of keys for unlocking packs", PURCHASE_KEYS_SMALL_ID, 5, "Pack Keys", new PurchaseWithMarket(PURCHASE_KEYS_SMALL_ID, 0.79));
	public static VirtualCurrencyPack KEY_PACK_MEDIUM = new VirtualCurrencyPack("10 Keys", "Medium set of keys for unlocking packs", PURCHASE_KEYS_MEDIUM_ID, 10, "Pack Keys", new PurchaseWithMarket(PURCHASE_KEYS_MEDIUM_ID, 1.49));
	public static VirtualCurrencyPack KEY_PACK_LARGE = new VirtualCurrencyPack("15 Keys", "Small set of keys for unlocking packs", PURCHASE_KEYS_LARGE_ID, 15, "Pack Keys", new PurchaseWithMarket(PURCHASE_KEYS_LARGE_ID, 2.29));

	/// <summary>
	/// The version number lets Soomla tell catalogue revisions apart, so raise it whenever these
	/// assets change.
	/// </summary>
	public int GetVersion() { return 6; }
    public VirtualCurrency[] GetCurrencies() { return new []{ KEYS}; }
    /// <summary>
    /// Only the goods listed here appear in StoreInfo.Goods, which Store's reset loop walks. A new
    /// pack must be added both as a field and to this array.
    /// </summary>
    public VirtualGood[] GetGoods() { return new []{ PACK_001, PACK_002, PACK_003, PACK_004, PACK_005, PACK_006, PACK_007, PACK_008, PACK_009, PACK_010, PACK_011, PACK_012, PACK_013, PACK_014, PACK_015}; }
    public VirtualCurrencyPack[] GetCurrencyPacks() { return new []{ KEY_PACK_SMALL, KEY_PACK_MEDIUM, KEY_PACK_LARGE }; }
    /// <summary>
    /// No categories are defined, so none of the goods belongs to a category.
    /// </summary>
    public VirtualCategory[] GetCategories() { return new VirtualCategory[]{}; }

}
