using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Events;
using Soomla.Store;

/// <summary>
/// Drives the main menu: opens unlocked packs in the sub menu, offers to unlock locked ones with
/// keys, or sends the player to the store page.
/// </summary>
public class MenuHandler : MonoBehaviour {

	public Canvas subMenu;													// link to the sub menu level selector
	public Canvas mainMenu;													// link to the main menu level selector

	private SubmenuLayout sml;												// link to the sub menu script
	private Dialogue dialoguePanel;											// link to the dialogue panel
	private MenuLayout ml;													// link to the menu layout panel

	private void Awake () {
		dialoguePanel = Dialogue.Instance ();
	}

	// Use this for initialization
	public void Start () {
		sml =  this.GetComponent<SubmenuLayout>();
		ml = gameObject.GetComponent<MenuLayout>();

		// A pack and level still set in the game manager means we came back from play, so reopen
		// that pack's level list directly.
		if (GM.instance.currentPack != null && GM.instance.currentLevel != -1) {
			startLevel(GM.instance.currentPack.id);
		} else if (PlayerPrefs.GetInt("shown help", 0) == 0) {
			// Set before scrolling so the help page is shown only on the first launch.
			PlayerPrefs.SetInt("shown help", 1);
			ml.scrollToPage(3, true);
		}
	}

	// start a level pack - if it is locked then see if we have enough coins to unlock it
	public void startLevel(int packNumber) {
		string code = GM.instance.packs[packNumber].buyCode;
		
		// if free or we have it, then we can load it
		if (code == "free" || StoreInventory.GetItemBalance(code) > 0) {
			
			GM.instance.currentPack = GM.instance.packs[packNumber];
			
			GM.print(
				"Open pack " + packNumber +
				" called " + GM.instance.currentPack.title +
				" containing "+ GM.instance.currentPack.numLevels +
				" levels."
			);
			subMenu.gameObject.SetActive(true);
			mainMenu.gameObject.SetActive(false);
			sml.launch();
		} else if (StoreInventory.CanAfford(code)) {
			// enough coins to unlock - so see if user wants to
			int coin = Store.GetAmountForItem(code);
			// The question mark rides on the suffix, so 1 gives "1 key?" and 3 gives "3 keys?".
			string plural = coin == 1 ? "?" : "s?";
			dialoguePanel.choice("Unlock " + GM.instance.packs[packNumber].title + " with " + coin + " key" + plural, delegate {
				unlockPack(packNumber);
			});
		} else {
			dialoguePanel.choice("Not enough keys. Visit the store?", visitStore);
		}
	}

	// unlock a pack by spending a coin key
	private void unlockPack(int packNumber) {
		GM.instance.currentPack = GM.instance.packs[packNumber];
		// Clearing the level makes the sub menu open at its first panel when this pack is next
		// launched.
		GM.instance.currentLevel = -1;
		StoreInventory.BuyItem(GM.instance.packs[packNumber].buyCode);
		// Swap the already created menu button to play mode so the menu need not be rebuilt.
		GM.instance.currentPack.buttonContent.buyButtonGO.SetActive(false);
		GM.instance.currentPack.buttonContent.playButtonGO.SetActive(true);     
	}

	// scroll the menu over to the store page
	private void visitStore() {
		GM.print("Visiting the Store");
		MenuLayout layout = gameObject.GetComponent<MenuLayout>();
		layout.scrollToPage(2, true);
	}
}
