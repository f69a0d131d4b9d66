using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Soomla.Store;


/// <summary>
/// Builds the main menu pages of pack buttons and scrolls between real pages by tweening the paged
/// scroll.
/// </summary>
public class MenuLayout : MonoBehaviour {


	public GameObject buttonPrefab;											// prefab level button
	public GameObject scrollerPanel;										// link to scroll view
	public GameObject contentPanel;											// panel to hold all the menu items

	public Text packKeysTotal;												// the label link to show total keys owned
	public Image keyImage;													// the key image prefab for animations

	private PagedScroll pagedScroll;										// link to the scroll panel
	private RectTransform newRect;											// rect of actual scroll

	public int packsPerPage = 9;											// how many packs to put on a page

	void Start() {
		pagedScroll = scrollerPanel.GetComponent<PagedScroll> ();			// link to the scroll panel
		newRect = scrollerPanel.GetComponent<RectTransform> ();				// rect of actual scroll

		populateMenu();
	}
	
	// create all the pack selector buttons and update them
	private void populateMenu() {
		int packIndex = 0;													// index to add pack to
		int panelIndex = 0;													// current number of scrool panels
		GameObject instance = null;											// the current scroll panel
		MenuHandler handler = GetComponent<MenuHandler>();					// the script linked to menu buttons

		// iterate over pack data and create buttons based upon that
		foreach(Pack currentPack in GM.instance.packs) {
			// Start a new page every packsPerPage packs; with 9 per page, packs 0, 9 and 18 each
			// open a page.
			if (packIndex % packsPerPage == 0) {
				// new scroll panel every 9 packs
				instance =	(GameObject)Instantiate(contentPanel);
				instance.transform.SetParent( pagedScroll.content, false );
				instance.name = "Pack " + panelIndex;
				instance.transform.SetSiblingIndex(panelIndex);
				panelIndex ++;
			}

			// create the pack button with the prefab
			GameObject pack = (GameObject) Instantiate (buttonPrefab);			// instatiate a button prefab on this menu
			ButtonContents button = pack.GetComponent<ButtonContents>();
			pack.name = currentPack.title;

			// buy mode
			button.buyNameLabel.text = currentPack.title;					// title
			button.buyGridLabel.text = currentPack.description;				// description
			button.buyNumLevelsLabel.text = currentPack.numLevels + " levels";// first label
			// key amount
			int numKeys = Store.GetAmountForItem(currentPack.buyCode);		// get number of keys to unlock
			// Only two icons exist, so any price of 2 or more shows the double key.
			button.keyIcon.enabled = numKeys <= 1;							// show 1 key if 0 or 1
			button.key2Icon.enabled = numKeys > 1;							// show 2 keys if 2+
				
			// play mode
			button.playNameLabel.text = currentPack.title;					// title
			button.playDetailsLabel.text = currentPack.getNumLevelsCompleted() + " / " + currentPack.numLevels;		// first label
			button.playGridLabel.text = currentPack.description;			// description
				
			// pack colour swatch
			Image img = button.swatchColorGO.GetComponent<Image>();			// pack theme swatch image
			img.color = GM.instance.packTheme[currentPack.colourId].packPrimaryCol;
			
			// button state
			Button buyButton = button.buyButtonGO.GetComponent<Button>();
			Button playButton = button.playButtonGO.GetComponent<Button>();
				
			bool isUnlocked = (currentPack.buyCode == "free" ? true : StoreInventory.GetItemBalance(currentPack.buyCode) > 0);
			
			button.buyButtonGO.SetActive (!isUnlocked);
			button.playButtonGO.SetActive ( isUnlocked);

			button.completedIcon.SetActive( currentPack.isPackComplete() );

			// Copy the id into a local so each listener captures its own pack rather than the loop
			// variable.
			int currentID = currentPack.id;
			currentPack.buttonContent = button;
			
			// onclick action
			if (handler != null) {
				// Both buttons route through startLevel, which decides between opening, unlocking
				// or offering the store.
				buyButton.onClick.AddListener( delegate {
					handler.startLevel(currentID);
				});
			}
			if (handler != null) {
				playButton.onClick.AddListener( delegate {
					handler.startLevel(currentID);
				});
			}

			// Relies on the first pack creating a page, so instance is set before any button is
			// parented.
			pack.transform.SetParent( instance.transform, false);

			packIndex ++;
		}


		packKeysTotal.text = StoreInventory.GetItemBalance("Pack Keys").ToString();

		// set panel widths to match required page width
		float newWidth = newRect.rect.width;
		for(int i = 0; i < pagedScroll.content.transform.childCount; i++) {
			Transform x = pagedScroll.content.transform.GetChild(i);
			LayoutElement element = x.GetComponent<LayoutElement>();
			if (element) {
				element.minWidth = newWidth;
			}
		}

		// update paged scroll with correct number
		pagedScroll.childrenCount = 4 + panelIndex;

		if (GM.instance.currentPack != null) {
			// Integer division picks the page holding the current pack, e.g. pack 10 with 9 per
			// page is page 1.
			scrollToPage ( GM.instance.currentPack.id / packsPerPage, false );
		}
	}
	
	// scroll the paged panel to align with page number - refers to real scroll panel pages
	public void scrollToPage(int pageNum = -1, bool scroll = false) {
		
		// jump into position
		float panelWidth = newRect.rect.width;									// the width of one page - easy to move by this amount
		float fullWidth = panelWidth * (pagedScroll.childrenCount - 1);			// the total scroll area width
		// Zero and negative page numbers, including the default of -1, all map to the first page.
		float desiredPosition = pageNum > 0 ? panelWidth * pageNum : 0;			// 0 for first page, width for second page
		if (scroll) {
			// scroll - jump to position using tweening
			float scrollPos = -pagedScroll.content.anchoredPosition.x;			// where we currently are
			// Duration is 0.75 seconds per page travelled, so moving two pages takes 1.5 seconds.
			float timer = (0.75f * Mathf.Abs(desiredPosition - scrollPos) / panelWidth);	// length of scroll, proportional to page distance
			
			// The tween moves a local float; the scroll itself is driven on each update from that
			// value.
			DOTween.To(()=>scrollPos, x=> scrollPos = x, desiredPosition, timer).SetEase(Ease.OutSine)
				.OnUpdate(() => {												// while tween is happening
					pagedScroll.scrollTo(scrollPos, fullWidth);					// scroll to new fake position
				});
		} else {
			// no scroll - jump straight there
			pagedScroll.scrollTo(desiredPosition, fullWidth);
		}
	}

	// do some anims to make the key look more important on button press
	public void pulsePackKey() {
		// quick pulse tween
		Sequence jump = DOTween.Sequence();
		jump.Append( keyImage.transform.DOScale(new Vector3(1.35f, 1.35f, 1.0f), 0.04f).SetEase(Ease.InOutSine) )
			.Append( keyImage.transform.DOScale(Vector3.one, 0.04f).SetEase(Ease.InOutSine).SetDelay(0.04f) );
		jump.Play ();
		
		// update key count
		packKeysTotal.text = StoreInventory.GetItemBalance("Pack Keys").ToString();
	}
}
